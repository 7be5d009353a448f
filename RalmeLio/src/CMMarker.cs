/*
 * A map pin that carries app data (a database ID, titles, a radius, and user and fence flags) plus
 * an accuracy colour derived from its position type. Move, Update and the Image setter change
 * nothing on the map themselves; they only raise PositionChanged or MarkerUpdated for subscribers
 * to act on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RalmeLio
{
    public class CMMarker : Pin
    {
        public event MarkerUpdatedHandler MarkerUpdated;
        public event MarkerMovedHandler PositionChanged;

        public int DBID { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public int Radius { get; set; }
        public bool IsUser { get; set; }
        public bool IsFence { get; set; }

        PositionTypes mPositionType;
        public PositionTypes PositionType
        {
            get
            {
                return mPositionType;
            }
            // Every assignment, even of the same type, resets AccuracyColor. GPS and any unlisted
            // type take the default colour.
            set
            {
                mPositionType = value;
                switch (mPositionType)
                {
                    case PositionTypes.GSM:
                        AccuracyColor = "#77F09175";    // Orange with transparency
                        break;
                    case PositionTypes.Triangulated:
                        AccuracyColor = "#77FFAA17";    // Yellow with transparency
                        break;
                    case PositionTypes.Wifi:
                        AccuracyColor = "#77FFC000";    // Yellow with transparency
                        break;
                    case PositionTypes.Bluetooth:
                        AccuracyColor = "#770070C0";    // Blue transparency
                        break;
                    case PositionTypes.HybridWiFiGSM:
                        AccuracyColor = "#776547FD";    // Blue transparency
                        break;
                    default:
                        AccuracyColor = "#775CB85C";    // Green with transparency
                        break;
                }
            }
        }

        public void SelectFence(Fence Fence)
        {
        }

        public string AccuracyColor { get; set; }
        /// <summary>
        /// Parses AccuracyColor as "#" followed by hex pairs, one byte per pair. For example,
        /// "#AABBCCDD" (length 9) gives Len 8, so i runs 1, 3, 5, 7 and the result is 0xAA, 0xBB,
        /// 0xCC, 0xDD. A null colour returns null.
        /// </summary>
        public byte[] AccuracyColors
        {
            get
            {
                int Len; byte[] bytes = null;
                if (AccuracyColor != null)
                {
                    Len = AccuracyColor.Length - 1;
                    bytes = new byte[Len / 2];
                    for (int i = 1; i <= Len; i += 2)
                        bytes[i / 2] = Convert.ToByte(AccuracyColor.Substring(i, 2), 16);
                }
                return bytes;
            }
        }
        public bool IsVisible { get; set; }

        /// <summary>
        /// Raises PositionChanged without changing any position value.
        /// </summary>
        public void Move()
        {
            if (PositionChanged != null)
            {
                PositionChanged(this);
            }
        }

        byte[] mImage;

        public byte[] Image
        {
            get
            {
                return mImage;
            }

            // Raises MarkerUpdated on every set, including null or the same array.
            set
            {
                mImage = value;
                if (MarkerUpdated != null)
                {
                    MarkerUpdated(this, mImage);
                }
            }
        }

        public string Url { get; set; }

        /// <summary>
        /// Re-sends the current image so subscribers can redraw without a new value.
        /// </summary>
        public void Update()
        {
            if (MarkerUpdated != null)
            {
                MarkerUpdated(this, Image);
            }
        }
    }
}
