public partial class CryptoMount
{
    /// <summary>
    /// Saved by SaveSettings. FromSettings fills the remaining fields only when this value is 1.
    /// </summary>
    public int FormatVersion = 1;
    private string keyPath;

    private bool forceNetworkMode;
    private bool forceFixedMode;
    private bool forceRemovableMode;
    private bool useSystemMount;

    public bool encryptNames = true;
    public bool keepPassword = true;
    public bool rememberSettings = true;

    public CallbackFileSystem2 Storage;
    public StorageKind CurrentStorageKind;
}
