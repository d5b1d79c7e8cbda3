/*
 * Holds one bootstrap entry's name, download path and expected checksum, as parsed from XML.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

namespace Launcher
{
    public class Bootstrap
    {
        public String Name;
        public String Path;
        public String Checksum;
    }
}
