// Stand-in for the tracking server (a server that commands trackers, not available here): the files it serves (report PDF, icon PNG).
using System.Collections.Generic;
using System.Text;

namespace TrackingServer
{
    public static class Files
    {
        /// <summary>A 1x1 transparent PNG, served for every icon URL.</summary>
        public static readonly byte[] BlankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
            0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x00, 0x02, 0x00,
            0x00, 0x05, 0x00, 0x01, 0x7A, 0x5E, 0xAB, 0x3F, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
            0xAE, 0x42, 0x60, 0x82
        };

        /// <summary>A one-page PDF: the first line as a heading, the rest in 10pt Helvetica.</summary>
        public static byte[] Pdf(IList<string> lines)
        {
            const int perPage = 58;
            StringBuilder text = new StringBuilder("BT\n/F1 16 Tf\n50 790 Td\n14 TL\n");
            for (int i = 0; i < lines.Count && i < perPage; i++)
            {
                string line = i == perPage - 1 && lines.Count > perPage ? "..." : lines[i];
                text.Append('(').Append(Escape(line)).Append(") Tj\n");
                text.Append(i == 0 ? "/F1 10 Tf\n0 -10 Td\nT*\n" : "T*\n");
            }
            text.Append("ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream"
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // One character is one byte (Latin-1), so the offsets counted in characters are byte offsets.
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        static string Escape(string s)
        {
            StringBuilder b = new StringBuilder();
            foreach (char c in s ?? "")
            {
                if (c == '(' || c == ')' || c == '\\') b.Append('\\').Append(c);
                else b.Append(c < 32 || c > 255 ? '?' : c);
            }
            return b.ToString();
        }
    }
}
