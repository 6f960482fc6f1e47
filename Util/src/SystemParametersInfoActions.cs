namespace Util
{
    /// <summary>
    /// The SystemParametersInfo actions that PlatformDetector asks the OS for.
    /// </summary>
    public enum SystemParametersInfoActions : uint
    {
        SPI_GETPLATFORMTYPE = 257,
        SPI_GETOEMINFO = 258,
        SPI_GETPLATFORMNAME = 260,
        SPI_GETPLATFORMMANUFACTURER = 262
    }
}
