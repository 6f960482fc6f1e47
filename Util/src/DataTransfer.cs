/*
 * Encrypts or decrypts a whole file by reading it fully into memory, passing the bytes with the
 * key to Crypto.Encrypt or Crypto.Decrypt, and writing the result to a second file that is created
 * or overwritten. Both methods return false without writing when the source file is missing. They
 * catch any exception, log it to the Service log and return false then too.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Util
{
    public static class DataTransfer
    {
        /// <summary>
        /// encrypt from filename1 to filename2
        /// </summary>
        public static bool EncryptFile(string Filename1, string Filename2, string EncryptionKey)
        {
            bool ret = false;
            FileStream FS = null;
            BinaryWriter binWriter = null;

            FileInfo TempInfo = new FileInfo(Filename1);

            try
            {
                byte[] TempBuffer;

                if (TempInfo.Exists)
                {
                    // The whole source file is held in one buffer sized from FileInfo.Length.
                    TempBuffer = new byte[(int)TempInfo.Length];

                    // FileShare.ReadWrite lets the source be opened while another handle still has
                    // it open for writing.
                    FS = new FileStream(Filename1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    FS.Read(TempBuffer, 0, TempBuffer.Length);
                    FS.Close();

                    byte[] EncBuffer = Crypto.Encrypt(EncryptionKey, TempBuffer);

                    // FileMode.Create truncates an existing destination; the writer is flushed and
                    // closed in finally.
                    FS = new FileStream(Filename2, FileMode.Create);
                    binWriter = new BinaryWriter(FS);
                    binWriter.Write(EncBuffer);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.EngineLog("!*EncryptFile err: {0}", e.Message);
            }
            finally
            {
                if (binWriter != null)
                {
                    binWriter.Close();
                }
                if (FS != null)
                {
                    FS.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// decrypt from filename1 to filename2
        /// </summary>
        public static bool DecryptFile(string Filename1, string Filename2, string EncryptionKey)
        {
            bool ret = false;
            FileStream FS = null;
            BinaryReader binReader = null;

            try
            {

                if (File.Exists(Filename1))
                {
                    FS = new FileStream(Filename1, FileMode.Open, FileAccess.Read);
                    binReader = new BinaryReader(FS);

                    // Reads FS.Length bytes, the whole file, in a single call before decrypting.
                    byte[] DecBuffer = Crypto.Decrypt(EncryptionKey, binReader.ReadBytes((int)FS.Length));

                    FS.Close();

                    // The output is created or truncated and then filled with the decrypted bytes.
                    FS = new FileStream(Filename2, FileMode.Create, FileAccess.Write);
                    FS.Write(DecBuffer, 0, DecBuffer.Length);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Log.EngineLog("!*DecryptFile err: {0}", e.Message);
            }
            finally
            {
                if (binReader != null)
                {
                    binReader.Close();
                }
                if (FS != null)
                {
                    FS.Close();
                }
            }
            return ret;
        }
    }//class
}//namespace
