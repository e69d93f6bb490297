/*
 * Plain data holders: RootAdminText wraps a list of AdminText entries, each holding name, Type and
 * a list of text lines.
 */
using System.Collections.Generic;

namespace Probe.Definitions
{
    public class AdminText
    {
        public string name { get; set; }
        public string Type { get; set; }
        public List<string> Text { get; set; }
    }

    public class RootAdminText
    {
        public List<AdminText> AdminText { get; set; }
    }
}
