using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Downloads one tab of a Google sheet as CSV and turns each row into a row object: the header row names
/// the public fields to fill (int, float, bool and string columns; other columns such as Sprite stay empty).
/// The callback receives the rows before FillData returns, so a Sync can use the list right after the call.
/// </summary>
public static class ReadGoogleSheets
{
    /// <summary>
    /// The CSV export address, {0} the sheet id and {1} the tab's gid. Runs on this machine point it at
    /// the local sheet server.
    /// </summary>
    public static string SheetUrl = "https://docs.google.com/spreadsheets/d/{0}/export?format=csv&gid={1}";

    private static readonly HttpClient client = new HttpClient();

    public static void FillData<T>(string sheetId, string gId, Action<List<T>> callback)
    {
        string csv = client.GetStringAsync(string.Format(SheetUrl, sheetId, gId)).GetAwaiter().GetResult();
        callback(ParseRows<T>(csv));
    }

    private static List<T> ParseRows<T>(string csv)
    {
        List<List<string>> table = ParseCsv(csv);
        List<T> rows = new List<T>();
        if (table.Count == 0)
        {
            return rows;
        }

        // Columns without a matching field (and fields without a column) are skipped.
        List<string> header = table[0];
        FieldInfo[] fields = new FieldInfo[header.Count];
        for (int c = 0; c < header.Count; c++)
        {
            fields[c] = typeof(T).GetField(header[c].Trim(), BindingFlags.Public | BindingFlags.Instance);
        }

        for (int r = 1; r < table.Count; r++)
        {
            T row = Activator.CreateInstance<T>();
            for (int c = 0; c < header.Count && c < table[r].Count; c++)
            {
                if (fields[c] != null)
                {
                    object value = ConvertCell(table[r][c], fields[c].FieldType);
                    if (value != null)
                    {
                        fields[c].SetValue(row, value);
                    }
                }
            }
            rows.Add(row);
        }
        return rows;
    }

    private static object ConvertCell(string cell, Type type)
    {
        cell = cell.Trim();
        if (type == typeof(string))
        {
            return cell;
        }
        if (type == typeof(int))
        {
            return int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
        }
        if (type == typeof(float))
        {
            return float.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
        }
        if (type == typeof(bool))
        {
            return cell.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || cell == "1";
        }
        return null;
    }

    /// <summary>
    /// RFC 4180 CSV as the sheet export writes it: quoted cells may hold commas, line breaks and doubled quotes.
    /// </summary>
    private static List<List<string>> ParseCsv(string csv)
    {
        List<List<string>> table = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;

        for (int i = 0; i < csv.Length; i++)
        {
            char ch = csv[i];
            if (quoted)
            {
                if (ch == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (ch == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(ch);
                }
            }
            else if (ch == '"')
            {
                quoted = true;
            }
            else if (ch == ',')
            {
                row.Add(cell.ToString());
                cell.Clear();
            }
            else if (ch == '\n' || ch == '\r')
            {
                if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(cell.ToString());
                cell.Clear();
                table.Add(row);
                row = new List<string>();
            }
            else
            {
                cell.Append(ch);
            }
        }

        if (cell.Length > 0 || row.Count > 0)
        {
            row.Add(cell.ToString());
            table.Add(row);
        }
        return table;
    }
}
