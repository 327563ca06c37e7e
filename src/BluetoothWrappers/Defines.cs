/*
 * Holds the fixed values the wrappers share. RemoteDevice compares service record GUIDs with these
 * service classes, for instance with the imaging responder to tell whether a device supports it,
 * and adds a restore service under the program's own GUID for each sync record. The audio sink
 * takes its state from the audio source GUID. The remaining GUIDs are registry value names, and
 * the strings are resource keys.
 */
using System;

namespace BluetoothWrappers
{
    /// <summary>
    /// Service GUIDs, registry value names that hide a service, and resource keys.
    /// </summary>
    static class Defines
    {
        // Bluetooth SIG service classes on the base UUID 0000xxxx-0000-1000-8000-00805F9B34FB.
        public static readonly Guid BT_GUID_IRMCSYNC = new Guid("00001104-0000-1000-8000-00805F9B34FB");
        /// <summary>
        /// Guid has no const form, so these fields are static readonly and are parsed from their
        /// hyphenated text once, before the class is first used.
        /// </summary>
        public static readonly Guid BT_GUID_OBEXOBJECTPUSH = new Guid("00001105-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_OBEXFILETRANSFER = new Guid("00001106-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_HEADSET = new Guid("00001108-0000-1000-8000-00805F9B34FB");
        /// <summary>
        /// The sink service reads this GUID's state and hint text. It reports itself Busy while the
        /// source is InUse or Busy, and Disabled while the source is Starting or Stopping.
        /// </summary>
        public static readonly Guid BT_GUID_AUDIOSOURCE = new Guid("0000110A-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_AUDIOSINK = new Guid("0000110B-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_DIRECTPRINTING = new Guid("00001118-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_IMAGINGRESPONDER = new Guid("0000111B-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_HANDSFREE = new Guid("0000111E-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_BASICPRINTING = new Guid("00001122-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_HCRPRINT = new Guid("00001126-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_PHONEBOOKACCESSPSE = new Guid("0000112F-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_VIDEOSOURCE = new Guid("00001303-0000-1000-8000-00805F9B34FB");
        public static readonly Guid BT_GUID_VIDEOSINK = new Guid("00001304-0000-1000-8000-00805F9B34FB");
        // No SIG number: the program's own key for the restore side of sync.
        public static readonly Guid BT_GUID_IRMCSYNC_RESTORE = new Guid("50AF6951-E716-47D8-B118-2ED941AAA40B");

        // Names of the registry values that hide one service each.
        public static readonly Guid REGISTRY_A2DP_SINK_DISABLE = new Guid("20A23078-750E-4B43-ADA7-3FD07CA786CE");
        /// <summary>
        /// UICustomization.IsRegistryValueExist turns a GUID into its braced ToString("B") text,
        /// which is lower-case, so this one becomes {45f4ab6e-0e57-4c65-b9e3-b77ec40f6c37}.
        /// Registry value names match without regard to case, so a value written with upper-case
        /// letters is still found.
        /// </summary>
        public static readonly Guid REGISTRY_A2DP_SOURCE_DISABLE = new Guid("45F4AB6E-0E57-4C65-B9E3-B77EC40F6C37");
        public static readonly Guid REGISTRY_BPP_DISABLE = new Guid("D57BC831-815E-4F93-98D3-1BA6C2B3DE81");
        public static readonly Guid REGISTRY_HFP_DISABLE = new Guid("53F20F51-F2B3-4FA2-B05E-C1320418C6C6");
        public static readonly Guid REGISTRY_HSP_DISABLE = new Guid("5D54A441-431A-4E17-BEF2-C56F8AF27027");
        public static readonly Guid REGISTRY_FTP_DISABLE = new Guid("01AC8E04-485F-4BD9-A2DB-389A1EC39A18");
        public static readonly Guid REGISTRY_OPP_DISABLE = new Guid("55318D44-35E9-450C-86F3-FF9E4D4AAC9A");
        public static readonly Guid REGISTRY_PBAP_DISABLE = new Guid("FBF9E5F3-23EE-4765-86F2-D29CEA73C566");
        public static readonly Guid REGISTRY_SYNC_DISABLE = new Guid("73D9AD80-778B-4E34-A943-EBD65BA8483F");
        public static readonly Guid REGISTRY_VDP_SINK_DISABLE = new Guid("F743B8D0-9327-4635-BDE2-B5ECBE26E9A3");
        public static readonly Guid REGISTRY_VDP_SOURCE_DISABLE = new Guid("5E9B9E53-9EC6-4B09-A957-B5054561BF40");

        // Resource keys (App.xaml).
        public const string STR_AUDIOVIDEO_GROUP_HEADER = "STR_AUDIOVIDEO_GROUP_HEADER";
        /// <summary>
        /// Each value is the same as its name. A value must match a key in the application's
        /// resources, because FindResource throws on an unknown key. Renaming a constant leaves the
        /// key unchanged.
        /// </summary>
        public const string STR_DATASYNCH_GROUP_HEADER = "STR_DATASYNCH_GROUP_HEADER";
        public const string STR_DIALOG_FILE_PATTERN_ALL_FILES = "STR_DIALOG_FILE_PATTERN_ALL_FILES";
        public const string STR_FILEEXCHANGE_GROUP_HEADER = "STR_FILEEXCHANGE_GROUP_HEADER";
        public const string STR_FTP_SERVICE_NAME = "STR_FTP_SERVICE_NAME";
        public const string STR_FTP_SERVICE_DESCRIPTION = "STR_FTP_SERVICE_DESCRIPTION";
        public const string STR_HFP_SERVICE_NAME = "STR_HFP_SERVICE_NAME";
        public const string STR_HFP_SERVICE_DESCRIPTION = "STR_HFP_SERVICE_DESCRIPTION";
        public const string STR_HSP_SERVICE_NAME = "STR_HSP_SERVICE_NAME";
        public const string STR_HSP_SERVICE_DESCRIPTION = "STR_HSP_SERVICE_DESCRIPTION";
        public const string STR_OPP_SERVICE_NAME = "STR_OPP_SERVICE_NAME";
        public const string STR_OPP_SERVICE_DESCRIPTION = "STR_OPP_SERVICE_DESCRIPTION";
        public const string STR_PIM_BACKUP_FILE_PATTERN = "STR_PIM_BACKUP_FILE_PATTERN";
        public const string STR_SYNCH_BACKUP_SERVICE_NAME = "STR_SYNCH_BACKUP_SERVICE_NAME";
        public const string STR_SYNCH_BACKUP_SERVICE_DESCRIPTION = "STR_SYNCH_BACKUP_SERVICE_DESCRIPTION";
        public const string STR_SYNCH_RESTORE_SERVICE_NAME = "STR_SYNCH_RESTORE_SERVICE_NAME";
        public const string STR_SYNCH_RESTORE_SERVICE_DESCRIPTION = "STR_SYNCH_RESTORE_SERVICE_DESCRIPTION";
        public const string STR_TELEPHONY_GROUP_HEADER = "STR_TELEPHONY_GROUP_HEADER";
        public const string STR_VDP_SERVICE_NAME = "STR_VDP_SERVICE_NAME";
        public const string STR_VDP_SERVICE_DESCRIPTION = "STR_VDP_SERVICE_DESCRIPTION";

        // GetWindow: the next window below in z-order.
        public const uint GW_HWNDNEXT = 2;
    }
}
