/*
 * Turns a string into a 64-bit value by hashing its UTF-16 bytes with SHA-256 and XOR-folding
 * three 8-byte slices of the digest; the public method only forwards to the internal one.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace PST_RestorerLogic
{
    class Global_Utils
    {
        public long StringToUniqueInt64(string str) 
        {
            return GetInt64UniqueHashCode(str);
        }

        internal long GetInt64UniqueHashCode(string strText)
        {            
            // Locking on the instance serializes concurrent calls on one object, but separate
            // instances do not block each other.
            lock (this)
            {
                Int64 hashCode = 0;
                // Null or empty input skips hashing and yields 0.
                if (!string.IsNullOrEmpty(strText))
                {
                    //Unicode Encode Covering all characterset
                    byte[] byteContents = Encoding.Unicode.GetBytes(strText);
                    SHA256 hash = new SHA256CryptoServiceProvider();
                    byte[] hashText = hash.ComputeHash(byteContents);
                    hash.Dispose();

                    //32Byte hashText separate
                    //hashCodeStart = 0~7  8Byte
                    //hashCodeMedium = 8~15 8Byte
                    //hashCodeEnd = 24~31  8Byte
                    //and Fold
                    Int64 hashCodeStart = BitConverter.ToInt64(hashText, 0);
                    Int64 hashCodeMedium = BitConverter.ToInt64(hashText, 8);
                    Int64 hashCodeEnd = BitConverter.ToInt64(hashText, 24);
                    // Digest bytes 16 to 23 never enter the fold.
                    hashCode = hashCodeStart ^ hashCodeMedium ^ hashCodeEnd;
                }

                return hashCode;
            }
        }
    }
}
