using System;
using System.Collections.Generic;

public partial class GameConfig
{
    /// <summary>
    /// Reads the config block: one "key=value" a line (the key is cut at the first '='); lines
    /// without a key are skipped and repeated keys are all kept, in order.
    /// </summary>
    protected static List<KeyValuePair<string, string>> ReadConfigValues(string vals)
    {
        var values = new List<KeyValuePair<string, string>>();
        string[] lines = vals.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            int pos = IndexOf(line, '=');
            if (pos > 0)
            {
                values.Add(new KeyValuePair<string, string>(line.Substring(0, pos).Trim(), line.Substring(pos + 1)));
            }
        }

        return values;
    }
}
