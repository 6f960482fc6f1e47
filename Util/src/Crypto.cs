/*
 * Encrypts and decrypts byte arrays with a session key derived from a passphrase through the
 * Windows CE CryptoAPI in coredll.dll. Encrypt and Decrypt each open a verify-only provider
 * context and call GetCryptoKey, which hashes the passphrase with MD5 and derives an RC2 key. Each
 * then runs one in-place CryptEncrypt or CryptDecrypt pass and releases the key and the context in
 * a finally block. The same passphrase always yields the same key, so Decrypt reverses Encrypt.
 * Every native failure becomes a plain Exception with no message or error code.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace Util
{
    public class Crypto
    {
        /// <summary>
        /// The private constructor stops instances from being created; all members are static.
        /// </summary>
        private Crypto()
        {}

        /// <summary>
        /// Returns new ciphertext, which may be longer than data because the block cipher pads the
        /// final block. The first CryptEncrypt call asks only for the output size, and the second
        /// encrypts a copy of data in place. The input array is never modified.
        /// </summary>
        public static byte[] Encrypt(string passphrase, byte[] data)
        {
            byte[] encryptedData = null;
            IntPtr hProv = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            try
            {
                // Get handle to the default provider.
                if (!WinApi.CryptAcquireContext(ref hProv, null, WinApi.MS_DEF_PROV, WinApi.PROV_RSA_FULL, WinApi.CRYPT_VERIFYCONTEXT))
                {
                    // Throwing here still runs the finally block; hKey is still zero, so only a
                    // context that was already acquired is released.
                    throw new Exception();
                }

                // The caller owns the returned key handle and frees it in the finally block.
                hKey = GetCryptoKey(hProv, passphrase);

                // first trip, get the needed length
                uint length = (uint)data.Length, bufLength = (uint)data.Length;

                // With a null buffer and Final set, CryptEncrypt only writes the padded output
                // size into length. RC2 uses 8-byte blocks, so 10 bytes of input report 16, and 16
                // bytes report 24, because a full block of padding is added.
                if (!WinApi.CryptEncrypt(hKey, IntPtr.Zero, true, 0 /* No flags */, null, ref length, bufLength ))
                {
                    throw new Exception();
                }

                encryptedData = new byte[length];

                // The plaintext goes at the front of the larger buffer, and the spare tail leaves
                // room for the padding.
                Buffer.BlockCopy(data, 0, encryptedData, 0, data.Length);

                // On input, length must be the plaintext length and bufLength the buffer's
                // capacity. Resetting length matters because the sizing call overwrote it with the
                // padded size.
                length = (uint)data.Length; bufLength = (uint)encryptedData.Length;

                // actual encryption attempt
                if (!WinApi.CryptEncrypt(hKey, IntPtr.Zero, true, 0, encryptedData, ref length, bufLength))
                {
                    throw new Exception();
                }
            }
            finally
            {
                // Release the key
                if (hKey != IntPtr.Zero)
                    WinApi.CryptDestroyKey(hKey);

                // Release the handle
                if (hProv != IntPtr.Zero)
                    WinApi.CryptReleaseContext(hProv, 0);
            }
            return encryptedData;
        }

        /// <summary>
        /// Returns the plaintext with the padding removed, so the result is usually shorter than
        /// data. A wrong passphrase or corrupted data makes CryptDecrypt fail, which throws.
        /// </summary>
        public static byte[] Decrypt( string passphrase, byte[] data)
        {
            // CryptDecrypt overwrites its buffer, so it works on a clone to leave the caller's
            // array unchanged.
            byte[] decData = data.Clone() as byte[];
            byte[] decDataRes = null;
            IntPtr hProv = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            try
            {
                // Get handle to the default provider.
                if (!WinApi.CryptAcquireContext(ref hProv, null, WinApi.MS_DEF_PROV, WinApi.PROV_RSA_FULL, WinApi.CRYPT_VERIFYCONTEXT))
                {
                    throw new Exception();
                }

                hKey = GetCryptoKey(hProv, passphrase);

                // On return, length holds the plaintext length once the padding is stripped; for
                // example, 16 bytes of ciphertext become 10.
                uint length = (uint)decData.Length;

                // actual decryption attempt
                if (!WinApi.CryptDecrypt(hKey, IntPtr.Zero, true, 0, decData, ref length))
                {
                    throw new Exception();
                }

                decDataRes = new byte[length];
                // Copies only the first length bytes, which drops the padding left at the end of
                // decData.
                Buffer.BlockCopy(decData, 0, decDataRes, 0, (int)length);
            }
            finally
            {
                // Release the key
                if (hKey != IntPtr.Zero)
                    WinApi.CryptDestroyKey(hKey);
                   
                // Release the handle
                if (hProv != IntPtr.Zero)
                    WinApi.CryptReleaseContext(hProv, 0);
            }
            return decDataRes;
        }

        /// <summary>
        /// Turns a passphrase into an RC2 session key: it hashes the passphrase's ASCII bytes with
        /// MD5, then calls CryptDeriveKey on that hash. The hash handle is always destroyed before
        /// the method returns. The key handle passes to the caller, who must destroy it. If any
        /// step fails, an Exception is thrown and no key is returned.
        /// </summary>
        private static IntPtr GetCryptoKey(IntPtr hProv, string passphrase)
        {
            IntPtr hHash = IntPtr.Zero;
            IntPtr hKey = IntPtr.Zero;

            try
            {
                // Creates an empty hash object and returns a handle to it.
                if (!WinApi.CryptCreateHash(hProv, WinApi.CALG_MD5, /* No key */ IntPtr.Zero, 0, ref hHash))
                {
                    throw new Exception();
                }

                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(passphrase);

                // Adds the specified password to the hash object.
                if (!WinApi.CryptHashData(hHash, passwordBytes, (uint)passwordBytes.Length, 0))
                {
                    throw new Exception();
                }

                // Creates a block cipher session key based on a hash value.
                if (!WinApi.CryptDeriveKey(hProv, WinApi.CALG_RC2, hHash, WinApi.CRYPT_EXPORTABLE, ref hKey))
                {
                    throw new Exception();
                }
            }
            finally
            {
                // Release the hash object
                if (hHash != IntPtr.Zero)
                    WinApi.CryptDestroyHash(hHash);
            }
            return hKey;
        }

        // see http://msdn.microsoft.com/library/en-us/security/security/constants.asp
        private class WinApi
        {
            // hash algorithms
            const uint ALG_CLASS_HASH = (4 << 13); // 32768 (0x8000)
            const uint ALG_TYPE_ANY = 0;

            // block cipher class
            const uint ALG_CLASS_DATA_ENCRYPT = 3 << 13;  //  24576 (0x6000)

            // Algorithm types
            const uint ALG_TYPE_STREAM = 4 << 9; //   2048 (0x0800)
            const uint ALG_TYPE_BLOCK = 3 << 9; //   1536 (0x0600)


            // Algorithm sub-ids for block ciphers
            const uint ALG_SID_DES = 1;
            /// <summary>
            /// RC4 shares sub-id 1 with DES; the stream or block type bits in CALG_RC4 and CALG_DES
            /// tell them apart.
            /// </summary>
            const uint ALG_SID_RC4 = 1;
            const uint ALG_SID_RC2 = 2;

            // Algorithm sub-ids for hash algorithms
            const uint ALG_SID_MD5 = 3;

            // Configures the crypto manager and returns a session key context
            public const string MS_DEF_PROV = "Microsoft Base Cryptographic Provider v1.0";
            public const uint PROV_RSA_FULL = 0x00000001;

            public static readonly uint CALG_MD5 = (ALG_CLASS_HASH | ALG_TYPE_ANY | ALG_SID_MD5); //32771
            public static readonly uint CALG_DES = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_BLOCK | ALG_SID_DES); // 26113
            public static readonly uint CALG_RC2 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_BLOCK | ALG_SID_RC2); // 26114
            public static readonly uint CALG_RC4 = (ALG_CLASS_DATA_ENCRYPT | ALG_TYPE_STREAM | ALG_SID_RC4); // 26625

            /// <summary>
            /// A verify context opens no key container, which is enough for session keys that are
            /// derived and never stored.
            /// </summary>
            public const uint CRYPT_VERIFYCONTEXT = 0xF0000000;
            public const uint CRYPT_EXPORTABLE = 0x00000001;
            public const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

            /// <summary>
            /// Both names point at the same library, because on Windows CE the CryptoAPI functions
            /// are exported from coredll.dll.
            /// </summary>
            private const string CryptDll = "coredll.dll";
            private const string KernelDll = "coredll.dll";

            [DllImport(CryptDll)]
            public static extern bool CryptAcquireContext(ref IntPtr phProv,
                string pszContainer,
                string pszProvider,
                uint dwProvType,
                uint dwFlags);

            [DllImport(CryptDll)]
            public static extern bool CryptReleaseContext(IntPtr hProv,
                uint dwFlags);

            [DllImport(CryptDll)]
            public static extern bool CryptDeriveKey(IntPtr hProv,
                uint Algid,
                IntPtr hBaseData,
                uint dwFlags,
                ref IntPtr phKey);

            [DllImport(CryptDll)]
            public static extern bool CryptCreateHash(IntPtr hProv,
                uint Algid,
                IntPtr hKey,
                uint dwFlags,
                ref IntPtr phHash);

            [DllImport(CryptDll)]
            public static extern bool CryptHashData(IntPtr hHash,
                byte[] pbData,
                uint dwDataLen,
                uint dwFlags);

            [DllImport(CryptDll)]
            public static extern bool CryptEncrypt(IntPtr hKey,
                IntPtr hHash,
                bool Final,
                uint dwFlags,
                byte[] pbData,
                ref uint pdwDataLen,
                uint dwBufLen);

            [DllImport(CryptDll)]
            public static extern bool CryptDecrypt(IntPtr hKey,
                IntPtr hHash,
                bool Final,
                uint dwFlags,
                byte[] pbData,
                ref uint pdwDataLen);

            [DllImport(CryptDll)]
            public static extern bool CryptDestroyHash(
                IntPtr hHash);

            [DllImport(CryptDll)]
            public static extern bool CryptDestroyKey(
                IntPtr hKey);
        }
    }
}
