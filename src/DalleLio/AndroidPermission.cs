/*
 * Gives each Android permission a C# field holding its full permission name, so callers can refer
 * to one fixed spelling instead of typing the literal. Every field is a public static readonly
 * string. Most values are the field name after the android.permission. prefix, and a few use a
 * com.android prefix. The class has no methods and no state besides these values.
 */
namespace DalleLio
{
    /// <summary>
    /// Because the class is static, it can't be instantiated or inherited, and its fields are set
    /// once when the type is first initialised. The fields are static readonly rather than const. A
    /// switch case label or an attribute argument therefore can't use them. Other assemblies read
    /// the value at run time instead of keeping a copy baked in when they were compiled.
    /// </summary>
    public static class AndroidPermission
    {
		/// <summary>
		/// Entries run in alphabetical order of field name, so a new permission belongs at its
		/// sorted place. Each value has to match the Android permission name exactly, letter case
		/// included, because Android identifies permissions by the whole string.
		/// </summary>
		public static readonly string ACCEPT_HANDOVER = "android.permission.ACCEPT_HANDOVER";
		/// <summary>
		/// Android grants background location only on top of a foreground location permission,
		/// ACCESS_COARSE_LOCATION or ACCESS_FINE_LOCATION below. A request for this one therefore
		/// comes after one of those has been granted.
		/// </summary>
		public static readonly string ACCESS_BACKGROUND_LOCATION = "android.permission.ACCESS_BACKGROUND_LOCATION";
		public static readonly string ACCESS_BLOBS_ACROSS_USERS = "android.permission.ACCESS_BLOBS_ACROSS_USERS";
		public static readonly string ACCESS_CHECKIN_PROPERTIES = "android.permission.ACCESS_CHECKIN_PROPERTIES";
		/// <summary>
		/// Coarse means approximate position and fine means precise position. Both are runtime
		/// permissions: listing them in the manifest is not enough, and the user must also grant
		/// them while the app runs.
		/// </summary>
		public static readonly string ACCESS_COARSE_LOCATION = "android.permission.ACCESS_COARSE_LOCATION";
		public static readonly string ACCESS_FINE_LOCATION = "android.permission.ACCESS_FINE_LOCATION";
		public static readonly string ACCESS_LOCATION_EXTRA_COMMANDS = "android.permission.ACCESS_LOCATION_EXTRA_COMMANDS";
		public static readonly string ACCESS_MEDIA_LOCATION = "android.permission.ACCESS_MEDIA_LOCATION";
		public static readonly string ACCESS_NETWORK_STATE = "android.permission.ACCESS_NETWORK_STATE";
		public static readonly string ACCESS_NOTIFICATION_POLICY = "android.permission.ACCESS_NOTIFICATION_POLICY";
		public static readonly string ACCESS_WIFI_STATE = "android.permission.ACCESS_WIFI_STATE";
		public static readonly string ACCOUNT_MANAGER = "android.permission.ACCOUNT_MANAGER";
		public static readonly string ACTIVITY_RECOGNITION = "android.permission.ACTIVITY_RECOGNITION";
		/// <summary>
		/// This name sits under com.android.voicemail.permission rather than android.permission, as
		/// do READ_VOICEMAIL and WRITE_VOICEMAIL further down. Its value therefore can't be built
		/// by putting the usual prefix in front of the field name.
		/// </summary>
		public static readonly string ADD_VOICEMAIL = "com.android.voicemail.permission.ADD_VOICEMAIL";
		public static readonly string ANSWER_PHONE_CALLS = "android.permission.ANSWER_PHONE_CALLS";
		public static readonly string BATTERY_STATS = "android.permission.BATTERY_STATS";
		/// <summary>
		/// The BIND_ entries from here to BIND_WALLPAPER are permissions a service declares as the
		/// one it requires, so that only the system can bind to it. An app sets them on its own
		/// service rather than requesting them for itself.
		/// </summary>
		public static readonly string BIND_ACCESSIBILITY_SERVICE = "android.permission.BIND_ACCESSIBILITY_SERVICE";
		public static readonly string BIND_APPWIDGET = "android.permission.BIND_APPWIDGET";
		public static readonly string BIND_AUTOFILL_SERVICE = "android.permission.BIND_AUTOFILL_SERVICE";
		public static readonly string BIND_CALL_REDIRECTION_SERVICE = "android.permission.BIND_CALL_REDIRECTION_SERVICE";
		public static readonly string BIND_CARRIER_MESSAGING_CLIENT_SERVICE = "android.permission.BIND_CARRIER_MESSAGING_CLIENT_SERVICE";
		public static readonly string BIND_CARRIER_MESSAGING_SERVICE = "android.permission.BIND_CARRIER_MESSAGING_SERVICE";
		public static readonly string BIND_CARRIER_SERVICES = "android.permission.BIND_CARRIER_SERVICES";
		public static readonly string BIND_CHOOSER_TARGET_SERVICE = "android.permission.BIND_CHOOSER_TARGET_SERVICE";
		public static readonly string BIND_COMPANION_DEVICE_SERVICE = "android.permission.BIND_COMPANION_DEVICE_SERVICE";
		public static readonly string BIND_CONDITION_PROVIDER_SERVICE = "android.permission.BIND_CONDITION_PROVIDER_SERVICE";
		public static readonly string BIND_CONTROLS = "android.permission.BIND_CONTROLS";
		public static readonly string BIND_DEVICE_ADMIN = "android.permission.BIND_DEVICE_ADMIN";
		public static readonly string BIND_DREAM_SERVICE = "android.permission.BIND_DREAM_SERVICE";
		public static readonly string BIND_INCALL_SERVICE = "android.permission.BIND_INCALL_SERVICE";
		public static readonly string BIND_INPUT_METHOD = "android.permission.BIND_INPUT_METHOD";
		public static readonly string BIND_MIDI_DEVICE_SERVICE = "android.permission.BIND_MIDI_DEVICE_SERVICE";
		public static readonly string BIND_NFC_SERVICE = "android.permission.BIND_NFC_SERVICE";
		public static readonly string BIND_NOTIFICATION_LISTENER_SERVICE = "android.permission.BIND_NOTIFICATION_LISTENER_SERVICE";
		public static readonly string BIND_PRINT_SERVICE = "android.permission.BIND_PRINT_SERVICE";
		public static readonly string BIND_QUICK_ACCESS_WALLET_SERVICE = "android.permission.BIND_QUICK_ACCESS_WALLET_SERVICE";
		public static readonly string BIND_QUICK_SETTINGS_TILE = "android.permission.BIND_QUICK_SETTINGS_TILE";
		public static readonly string BIND_REMOTEVIEWS = "android.permission.BIND_REMOTEVIEWS";
		public static readonly string BIND_SCREENING_SERVICE = "android.permission.BIND_SCREENING_SERVICE";
		public static readonly string BIND_TELECOM_CONNECTION_SERVICE = "android.permission.BIND_TELECOM_CONNECTION_SERVICE";
		public static readonly string BIND_TEXT_SERVICE = "android.permission.BIND_TEXT_SERVICE";
		public static readonly string BIND_TV_INPUT = "android.permission.BIND_TV_INPUT";
		public static readonly string BIND_VISUAL_VOICEMAIL_SERVICE = "android.permission.BIND_VISUAL_VOICEMAIL_SERVICE";
		public static readonly string BIND_VOICE_INTERACTION = "android.permission.BIND_VOICE_INTERACTION";
		public static readonly string BIND_VPN_SERVICE = "android.permission.BIND_VPN_SERVICE";
		public static readonly string BIND_VR_LISTENER_SERVICE = "android.permission.BIND_VR_LISTENER_SERVICE";
		public static readonly string BIND_WALLPAPER = "android.permission.BIND_WALLPAPER";
		/// <summary>
		/// BLUETOOTH and BLUETOOTH_ADMIN are granted at install time. BLUETOOTH_ADVERTISE,
		/// BLUETOOTH_CONNECT and BLUETOOTH_SCAN below are runtime permissions the user grants, and
		/// BLUETOOTH_PRIVILEGED is held only by system apps.
		/// </summary>
		public static readonly string BLUETOOTH = "android.permission.BLUETOOTH";
		public static readonly string BLUETOOTH_ADMIN = "android.permission.BLUETOOTH_ADMIN";
		public static readonly string BLUETOOTH_ADVERTISE = "android.permission.BLUETOOTH_ADVERTISE";
		public static readonly string BLUETOOTH_CONNECT = "android.permission.BLUETOOTH_CONNECT";
		public static readonly string BLUETOOTH_PRIVILEGED = "android.permission.BLUETOOTH_PRIVILEGED";
		public static readonly string BLUETOOTH_SCAN = "android.permission.BLUETOOTH_SCAN";
		/// <summary>
		/// Body sensor access is a runtime permission, so the user has to grant it from a dialog
		/// before sensor data is delivered.
		/// </summary>
		public static readonly string BODY_SENSORS = "android.permission.BODY_SENSORS";
		public static readonly string BROADCAST_PACKAGE_REMOVED = "android.permission.BROADCAST_PACKAGE_REMOVED";
		public static readonly string BROADCAST_SMS = "android.permission.BROADCAST_SMS";
		public static readonly string BROADCAST_STICKY = "android.permission.BROADCAST_STICKY";
		public static readonly string BROADCAST_WAP_PUSH = "android.permission.BROADCAST_WAP_PUSH";
		public static readonly string CALL_COMPANION_APP = "android.permission.CALL_COMPANION_APP";
		public static readonly string CALL_PHONE = "android.permission.CALL_PHONE";
		public static readonly string CALL_PRIVILEGED = "android.permission.CALL_PRIVILEGED";
		/// <summary>
		/// Camera access is a runtime permission that the user can deny or later revoke, so a check
		/// belongs before each use rather than only once at start-up.
		/// </summary>
		public static readonly string CAMERA = "android.permission.CAMERA";
		public static readonly string CAPTURE_AUDIO_OUTPUT = "android.permission.CAPTURE_AUDIO_OUTPUT";
		public static readonly string CHANGE_COMPONENT_ENABLED_STATE = "android.permission.CHANGE_COMPONENT_ENABLED_STATE";
		public static readonly string CHANGE_CONFIGURATION = "android.permission.CHANGE_CONFIGURATION";
		public static readonly string CHANGE_NETWORK_STATE = "android.permission.CHANGE_NETWORK_STATE";
		public static readonly string CHANGE_WIFI_MULTICAST_STATE = "android.permission.CHANGE_WIFI_MULTICAST_STATE";
		public static readonly string CHANGE_WIFI_STATE = "android.permission.CHANGE_WIFI_STATE";
		public static readonly string CLEAR_APP_CACHE = "android.permission.CLEAR_APP_CACHE";
		public static readonly string CONTROL_LOCATION_UPDATES = "android.permission.CONTROL_LOCATION_UPDATES";
		public static readonly string DELETE_CACHE_FILES = "android.permission.DELETE_CACHE_FILES";
		public static readonly string DELETE_PACKAGES = "android.permission.DELETE_PACKAGES";
		public static readonly string DIAGNOSTIC = "android.permission.DIAGNOSTIC";
		public static readonly string DISABLE_KEYGUARD = "android.permission.DISABLE_KEYGUARD";
		public static readonly string DUMP = "android.permission.DUMP";
		public static readonly string EXPAND_STATUS_BAR = "android.permission.EXPAND_STATUS_BAR";
		public static readonly string FACTORY_TEST = "android.permission.FACTORY_TEST";
		/// <summary>
		/// FOREGROUND_SERVICE is a normal permission granted at install time, with no prompt;
		/// listing it in the manifest is enough.
		/// </summary>
		public static readonly string FOREGROUND_SERVICE = "android.permission.FOREGROUND_SERVICE";
		public static readonly string GET_ACCOUNTS = "android.permission.GET_ACCOUNTS";
		public static readonly string GET_ACCOUNTS_PRIVILEGED = "android.permission.GET_ACCOUNTS_PRIVILEGED";
		public static readonly string GET_PACKAGE_SIZE = "android.permission.GET_PACKAGE_SIZE";
		public static readonly string GET_TASKS = "android.permission.GET_TASKS";
		public static readonly string GLOBAL_SEARCH = "android.permission.GLOBAL_SEARCH";
		public static readonly string HIDE_OVERLAY_WINDOWS = "android.permission.HIDE_OVERLAY_WINDOWS";
		public static readonly string HIGH_SAMPLING_RATE_SENSORS = "android.permission.HIGH_SAMPLING_RATE_SENSORS";
		public static readonly string INSTALL_LOCATION_PROVIDER = "android.permission.INSTALL_LOCATION_PROVIDER";
		public static readonly string INSTALL_PACKAGES = "android.permission.INSTALL_PACKAGES";
		/// <summary>
		/// This name lives under com.android.launcher.permission, like UNINSTALL_SHORTCUT further
		/// down, not under android.permission.
		/// </summary>
		public static readonly string INSTALL_SHORTCUT = "com.android.launcher.permission.INSTALL_SHORTCUT";
		public static readonly string INSTANT_APP_FOREGROUND_SERVICE = "android.permission.INSTANT_APP_FOREGROUND_SERVICE";
		public static readonly string INTERACT_ACROSS_PROFILES = "android.permission.INTERACT_ACROSS_PROFILES";
		/// <summary>
		/// INTERNET is a normal permission: declaring it in the manifest grants it at install time,
		/// and the user never sees a dialog for it.
		/// </summary>
		public static readonly string INTERNET = "android.permission.INTERNET";
		public static readonly string KILL_BACKGROUND_PROCESSES = "android.permission.KILL_BACKGROUND_PROCESSES";
		public static readonly string LOADER_USAGE_STATS = "android.permission.LOADER_USAGE_STATS";
		public static readonly string LOCATION_HARDWARE = "android.permission.LOCATION_HARDWARE";
		public static readonly string MANAGE_DOCUMENTS = "android.permission.MANAGE_DOCUMENTS";
		/// <summary>
		/// MANAGE_EXTERNAL_STORAGE is special access that the user turns on from a settings screen,
		/// not from the runtime permission dialog. SYSTEM_ALERT_WINDOW, WRITE_SETTINGS and
		/// PACKAGE_USAGE_STATS are granted the same way.
		/// </summary>
		public static readonly string MANAGE_EXTERNAL_STORAGE = "android.permission.MANAGE_EXTERNAL_STORAGE";
		public static readonly string MANAGE_MEDIA = "android.permission.MANAGE_MEDIA";
		public static readonly string MANAGE_ONGOING_CALLS = "android.permission.MANAGE_ONGOING_CALLS";
		public static readonly string MANAGE_OWN_CALLS = "android.permission.MANAGE_OWN_CALLS";
		public static readonly string MASTER_CLEAR = "android.permission.MASTER_CLEAR";
		public static readonly string MEDIA_CONTENT_CONTROL = "android.permission.MEDIA_CONTENT_CONTROL";
		public static readonly string MODIFY_AUDIO_SETTINGS = "android.permission.MODIFY_AUDIO_SETTINGS";
		public static readonly string MODIFY_PHONE_STATE = "android.permission.MODIFY_PHONE_STATE";
		public static readonly string MOUNT_FORMAT_FILESYSTEMS = "android.permission.MOUNT_FORMAT_FILESYSTEMS";
		public static readonly string MOUNT_UNMOUNT_FILESYSTEMS = "android.permission.MOUNT_UNMOUNT_FILESYSTEMS";
		public static readonly string NFC = "android.permission.NFC";
		public static readonly string NFC_PREFERRED_PAYMENT_INFO = "android.permission.NFC_PREFERRED_PAYMENT_INFO";
		public static readonly string NFC_TRANSACTION_EVENT = "android.permission.NFC_TRANSACTION_EVENT";
		public static readonly string PACKAGE_USAGE_STATS = "android.permission.PACKAGE_USAGE_STATS";
		public static readonly string PERSISTENT_ACTIVITY = "android.permission.PERSISTENT_ACTIVITY";
		public static readonly string PROCESS_OUTGOING_CALLS = "android.permission.PROCESS_OUTGOING_CALLS";
		public static readonly string QUERY_ALL_PACKAGES = "android.permission.QUERY_ALL_PACKAGES";
		/// <summary>
		/// READ_CALENDAR, READ_CALL_LOG, READ_CONTACTS, READ_PHONE_NUMBERS, READ_PHONE_STATE and
		/// READ_SMS in this run are runtime permissions that the user grants from a dialog.
		/// READ_LOGS, READ_SYNC_SETTINGS and READ_SYNC_STATS nearby are not runtime permissions.
		/// </summary>
		public static readonly string READ_CALENDAR = "android.permission.READ_CALENDAR";
		public static readonly string READ_CALL_LOG = "android.permission.READ_CALL_LOG";
		public static readonly string READ_CONTACTS = "android.permission.READ_CONTACTS";
		public static readonly string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
		public static readonly string READ_INPUT_STATE = "android.permission.READ_INPUT_STATE";
		public static readonly string READ_LOGS = "android.permission.READ_LOGS";
		public static readonly string READ_PHONE_NUMBERS = "android.permission.READ_PHONE_NUMBERS";
		public static readonly string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";
		public static readonly string READ_PRECISE_PHONE_STATE = "android.permission.READ_PRECISE_PHONE_STATE";
		public static readonly string READ_SMS = "android.permission.READ_SMS";
		public static readonly string READ_SYNC_SETTINGS = "android.permission.READ_SYNC_SETTINGS";
		public static readonly string READ_SYNC_STATS = "android.permission.READ_SYNC_STATS";
		public static readonly string READ_VOICEMAIL = "com.android.voicemail.permission.READ_VOICEMAIL";
		/// <summary>
		/// REBOOT, like MASTER_CLEAR, INSTALL_PACKAGES, DELETE_PACKAGES and WRITE_SECURE_SETTINGS,
		/// is given only to system or platform-signed apps. An ordinary app that lists it does not
		/// gain the access.
		/// </summary>
		public static readonly string REBOOT = "android.permission.REBOOT";
		public static readonly string RECEIVE_BOOT_COMPLETED = "android.permission.RECEIVE_BOOT_COMPLETED";
		public static readonly string RECEIVE_MMS = "android.permission.RECEIVE_MMS";
		public static readonly string RECEIVE_SMS = "android.permission.RECEIVE_SMS";
		public static readonly string RECEIVE_WAP_PUSH = "android.permission.RECEIVE_WAP_PUSH";
		/// <summary>
		/// Microphone recording is a runtime permission and has to be granted by the user before
		/// audio capture can start.
		/// </summary>
		public static readonly string RECORD_AUDIO = "android.permission.RECORD_AUDIO";
		public static readonly string REORDER_TASKS = "android.permission.REORDER_TASKS";
		public static readonly string REQUEST_COMPANION_PROFILE_WATCH = "android.permission.REQUEST_COMPANION_PROFILE_WATCH";
		public static readonly string REQUEST_COMPANION_RUN_IN_BACKGROUND = "android.permission.REQUEST_COMPANION_RUN_IN_BACKGROUND";
		public static readonly string REQUEST_COMPANION_START_FOREGROUND_SERVICES_FROM_BACKGROUND = "android.permission.REQUEST_COMPANION_START_FOREGROUND_SERVICES_FROM_BACKGROUND";
		public static readonly string REQUEST_COMPANION_USE_DATA_IN_BACKGROUND = "android.permission.REQUEST_COMPANION_USE_DATA_IN_BACKGROUND";
		public static readonly string REQUEST_DELETE_PACKAGES = "android.permission.REQUEST_DELETE_PACKAGES";
		public static readonly string REQUEST_IGNORE_BATTERY_OPTIMIZATIONS = "android.permission.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
		public static readonly string REQUEST_INSTALL_PACKAGES = "android.permission.REQUEST_INSTALL_PACKAGES";
		public static readonly string REQUEST_OBSERVE_COMPANION_DEVICE_PRESENCE = "android.permission.REQUEST_OBSERVE_COMPANION_DEVICE_PRESENCE";
		public static readonly string REQUEST_PASSWORD_COMPLEXITY = "android.permission.REQUEST_PASSWORD_COMPLEXITY";
		public static readonly string RESTART_PACKAGES = "android.permission.RESTART_PACKAGES";
		public static readonly string SCHEDULE_EXACT_ALARM = "android.permission.SCHEDULE_EXACT_ALARM";
		public static readonly string SEND_RESPOND_VIA_MESSAGE = "android.permission.SEND_RESPOND_VIA_MESSAGE";
		public static readonly string SEND_SMS = "android.permission.SEND_SMS";
		/// <summary>
		/// SET_ALARM is the one entry under com.android.alarm.permission, so its value differs from
		/// the usual prefix pattern.
		/// </summary>
		public static readonly string SET_ALARM = "com.android.alarm.permission.SET_ALARM";
		public static readonly string SET_ALWAYS_FINISH = "android.permission.SET_ALWAYS_FINISH";
		public static readonly string SET_ANIMATION_SCALE = "android.permission.SET_ANIMATION_SCALE";
		public static readonly string SET_DEBUG_APP = "android.permission.SET_DEBUG_APP";
		public static readonly string SET_PREFERRED_APPLICATIONS = "android.permission.SET_PREFERRED_APPLICATIONS";
		public static readonly string SET_PROCESS_LIMIT = "android.permission.SET_PROCESS_LIMIT";
		public static readonly string SET_TIME = "android.permission.SET_TIME";
		public static readonly string SET_TIME_ZONE = "android.permission.SET_TIME_ZONE";
		public static readonly string SET_WALLPAPER = "android.permission.SET_WALLPAPER";
		public static readonly string SET_WALLPAPER_HINTS = "android.permission.SET_WALLPAPER_HINTS";
		public static readonly string SIGNAL_PERSISTENT_PROCESSES = "android.permission.SIGNAL_PERSISTENT_PROCESSES";
		public static readonly string SMS_FINANCIAL_TRANSACTIONS = "android.permission.SMS_FINANCIAL_TRANSACTIONS";
		public static readonly string START_FOREGROUND_SERVICES_FROM_BACKGROUND = "android.permission.START_FOREGROUND_SERVICES_FROM_BACKGROUND";
		public static readonly string START_VIEW_PERMISSION_USAGE = "android.permission.START_VIEW_PERMISSION_USAGE";
		public static readonly string STATUS_BAR = "android.permission.STATUS_BAR";
		public static readonly string SYSTEM_ALERT_WINDOW = "android.permission.SYSTEM_ALERT_WINDOW";
		public static readonly string TRANSMIT_IR = "android.permission.TRANSMIT_IR";
		public static readonly string UNINSTALL_SHORTCUT = "com.android.launcher.permission.UNINSTALL_SHORTCUT";
		public static readonly string UPDATE_DEVICE_STATS = "android.permission.UPDATE_DEVICE_STATS";
		public static readonly string UPDATE_PACKAGES_WITHOUT_USER_ACTION = "android.permission.UPDATE_PACKAGES_WITHOUT_USER_ACTION";
		public static readonly string USE_BIOMETRIC = "android.permission.USE_BIOMETRIC";
		public static readonly string USE_FINGERPRINT = "android.permission.USE_FINGERPRINT";
		public static readonly string USE_FULL_SCREEN_INTENT = "android.permission.USE_FULL_SCREEN_INTENT";
		public static readonly string USE_ICC_AUTH_WITH_DEVICE_IDENTIFIER = "android.permission.USE_ICC_AUTH_WITH_DEVICE_IDENTIFIER";
		public static readonly string USE_SIP = "android.permission.USE_SIP";
		public static readonly string UWB_RANGING = "android.permission.UWB_RANGING";
		public static readonly string VIBRATE = "android.permission.VIBRATE";
		public static readonly string WAKE_LOCK = "android.permission.WAKE_LOCK";
		public static readonly string WRITE_APN_SETTINGS = "android.permission.WRITE_APN_SETTINGS";
		public static readonly string WRITE_CALENDAR = "android.permission.WRITE_CALENDAR";
		public static readonly string WRITE_CALL_LOG = "android.permission.WRITE_CALL_LOG";
		public static readonly string WRITE_CONTACTS = "android.permission.WRITE_CONTACTS";
		public static readonly string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
		public static readonly string WRITE_GSERVICES = "android.permission.WRITE_GSERVICES";
		public static readonly string WRITE_SECURE_SETTINGS = "android.permission.WRITE_SECURE_SETTINGS";
		public static readonly string WRITE_SETTINGS = "android.permission.WRITE_SETTINGS";
		public static readonly string WRITE_SYNC_SETTINGS = "android.permission.WRITE_SYNC_SETTINGS";
		public static readonly string WRITE_VOICEMAIL = "com.android.voicemail.permission.WRITE_VOICEMAIL";
	}
}
