/*
 * Data shapes for the report list, a report request and its result. ReportRequest starts with an
 * empty email, no group selection, a fence filter of "0," and the format "pdf". Callers fill in
 * the report, dates, session GUID and asset.
 */
using System;

namespace RalmeLio
{
    public class ReportModel
    {
        public int ReportID { get; set; }
        public string ReportName { get; set; }
        public int Type { get; set; }
        public int ReportOptions {get;set;}

        /// <summary>
        /// Returns the name, so any control that shows an item's ToString text displays the
        /// report's name.
        /// </summary>
        public override string ToString()
        {
            return ReportName;
        }
    }

    public class ReportResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int Type{ get; set; }
        public string Report { get; set; }

        public string ReportGUID { get; set; }
    }

    public class ReportRequest
    {
        public ReportRequest()
        {
            Parameters = new ReportParams();
            Email = "";
            Parameters.FilterFences = "0,";
            GroupsSelect = "";
            Format = "pdf";
        }

        public int Report { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public ReportParams Parameters { get; set; }
        /// <summary>
        /// Spelled as it stands. ReportPage fills it from ReportModel.ReportOptions.
        /// </summary>
        public int InputParamaters { get; set; }
        public bool isDriver { get; set; }
        public string GroupsSelect { get; set; }
        public string Format { get; set; }
        public string GUID { get; set; }
        public int AssetID { get; set; }
        public string Email { get; set; }
    }

    public class ReportParams
    {
        public string FilterFences { get; set; }
    }
}
