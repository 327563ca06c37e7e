// Stand-in for the Bluetooth stack's shell helpers (the BTMShell COM server), a device host that
// is not part of this program. The device would do the transfer: each call writes one line to
// standard output naming the operation, the file and the address.
using System;
using System.Linq;

namespace BTMShell
{
    enum BT_BPP_FORMAT
    {
        BT_BPP_FORMAT_0,
        BT_BPP_FORMAT_1,
        BT_BPP_FORMAT_2
    }

    interface IBTBPPHelper
    {
        void PrintFileExWithFormat(string fileName, object remoteAddress, byte port, int copies, BT_BPP_FORMAT format);
    }

    class CBTBPPHelper : IBTBPPHelper
    {
        public void PrintFileExWithFormat(string fileName, object remoteAddress, byte port, int copies, BT_BPP_FORMAT format)
        {
            Console.WriteLine("print {0} ({1}, {2} copies) to {3} port {4}", fileName, format, copies, CBTSyncHelperClass.addressText(remoteAddress), port);
        }
    }

    interface IBTSyncHelper
    {
        void StartBackup(string fileName, object remoteAddress, byte port);
        void StartRestore(string fileName, object remoteAddress, byte port);
        void ConfigurePBAPBackupOperation(object remoteAddress, byte port, byte storages);
        void CompletePBAPBackupOperation();
    }

    class CBTSyncHelperClass : IBTSyncHelper
    {
        private string _pbapAddress;

        public void StartBackup(string fileName, object remoteAddress, byte port)
        {
            Console.WriteLine("backup {0} to {1} port {2}", addressText(remoteAddress), fileName, port);
        }

        public void StartRestore(string fileName, object remoteAddress, byte port)
        {
            Console.WriteLine("restore {0} from {1} port {2}", addressText(remoteAddress), fileName, port);
        }

        public void ConfigurePBAPBackupOperation(object remoteAddress, byte port, byte storages)
        {
            _pbapAddress = addressText(remoteAddress);
            Console.WriteLine("configure phonebook backup of {0} port {1} storages {2}", _pbapAddress, port, storages);
        }

        public void CompletePBAPBackupOperation()
        {
            Console.WriteLine("complete phonebook backup of {0}", _pbapAddress);
        }

        // The address arrives as six boxed bytes, least significant first.
        internal static string addressText(object remoteAddress)
        {
            return String.Join(":", ((object[])remoteAddress).Reverse().Select(b => ((byte)b).ToString("X2")));
        }
    }
}
