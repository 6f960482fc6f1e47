/*
 * Checks Util.Crypto's passphrase round trip on a byte array, and DataTransfer's on a file written
 * to a temporary folder that is deleted afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class CryptoTests
{
    [Fact]
    public void BytesComeBackOnlyWithThePassphrase()
    {
        byte[] plain = Encoding.ASCII.GetBytes("Home network key 1234");
        byte[] cipher = Util.Crypto.Encrypt("passphrase", plain);

        // The 21 bytes of text come back as 24, and the leading bytes differ from the text.
        Assert.Equal(24, cipher.Length);
        Assert.NotEqual(plain, cipher.Take(plain.Length).ToArray());
        Assert.Equal(plain, Util.Crypto.Decrypt("passphrase", cipher));
        byte[] wrong = null;
        // A wrong passphrase may throw or give other bytes; in either case the text must not come
        // back.
        try { wrong = Util.Crypto.Decrypt("other phrase", cipher); } catch (Exception) { }
        Assert.NotEqual(plain, wrong);
    }

    [Fact]
    public void FileIsEncryptedAndDecryptedBack()
    {
        string dir = Path.Combine(Path.GetTempPath(), "CryptoTests" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string plain = Path.Combine(dir, "plain.txt"), enc = Path.Combine(dir, "plain.enc"), dec = Path.Combine(dir, "plain.dec");
            File.WriteAllText(plain, "ssid=Cafe\nkey=0123456789\n");

            Assert.True(Util.DataTransfer.EncryptFile(plain, enc, "file key"));
            // The 25-byte file is written as 32 bytes.
            Assert.Equal(32, new FileInfo(enc).Length);
            Assert.True(Util.DataTransfer.DecryptFile(enc, dec, "file key"));
            Assert.Equal(File.ReadAllBytes(plain), File.ReadAllBytes(dec));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
