/*
 * Checks whether a salt-and-key pair appears in an encrypted list of accepted hashes. Each
 * ValidateKey overload reads the whole encrypted file, decrypts it with DES using the fixed key
 * and IV fields, and splits the text into lines. It then looks up the Base64 MD5 hash of the salt
 * followed by the key among those lines. One overload reads k.dat beside the assembly, and the
 * other reads a path given by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;

namespace Dorvenex.Utils
{
    public class ValidateService
    {
        private byte[] key = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
        private byte[] IV = new byte[] { 0x10, 0x20, 0x30, 0x40, 0x50, 0x60, 0x70, 0x80 };

        /// <summary>
        /// Turns the assembly's CodeBase URI into a local directory path. It unescapes sequences
        /// such as %20 so that the Path methods accept the result.
        /// </summary>
        private String AssemblyDirectory
        {
            get
            {
                string executablePath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(executablePath);
                string fullFileName = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(fullFileName);
            }
        }

        public bool ValidateKey(String salt, String key)
        {
            var txtLicFile = Path.Combine(AssemblyDirectory, "k.dat");
            var fileofbytes = File.ReadAllBytes(txtLicFile);

            var result = string.Empty;

            using (var ms = new MemoryStream())
            {

                var des = new DESCryptoServiceProvider();
                // Decryption happens as bytes are written into cs, so ms receives plaintext and is
                // rewound before it is read.
                var cs = new CryptoStream(ms, des.CreateDecryptor(this.key, this.IV), CryptoStreamMode.Write);
                cs.Write(fileofbytes, 0, fileofbytes.Length);
                ms.Flush();
                ms.Position = 0;

                using (var sr = new StreamReader(ms))
                {
                    result = sr.ReadToEnd();
                    sr.Close();
                }
            }
            Dictionary<string, string> lstkeys = new Dictionary<string, string>();
            // Splitting on carriage returns and stripping newlines gives bare hash strings from
            // both CRLF and CR files. A duplicate line only overwrites the same entry, and only
            // the dictionary keys are used.
            foreach (var reskey in result.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                lstkeys[reskey.Replace("\n", "")] = null;
            }
            // For salt "ab" and key "12", the hashed text is "ab12". The lookup is exact and
            // case-sensitive.
            var newKey = this.CalculateMD5Hash(salt, key);
            var retValue = lstkeys.ContainsKey(newKey);
            lstkeys.Clear();
            GC.Collect();
            return retValue;
        }

        /// <summary>
        /// Works the same way as the other overload, but reads the encrypted list from filename.
        /// </summary>
        public bool ValidateKey(String salt, String key, String filename)
        {
            var fileofbytes = File.ReadAllBytes(filename); 

            var result = string.Empty;

            using (var ms = new MemoryStream())
            {

                var des = new DESCryptoServiceProvider();
                var cs = new CryptoStream(ms, des.CreateDecryptor(this.key, this.IV), CryptoStreamMode.Write);
                cs.Write(fileofbytes, 0, fileofbytes.Length);
                ms.Flush();
                ms.Position = 0;

                using (var sr = new StreamReader(ms))
                {
                    result = sr.ReadToEnd();
                    sr.Close();
                }
            }
            Dictionary<string, string> lstkeys = new Dictionary<string, string>();
            foreach (var reskey in result.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                lstkeys[reskey.Replace("\n", "")] = null;
            }
            var newKey = this.CalculateMD5Hash(salt, key);
            var retValue = lstkeys.ContainsKey(newKey);
            lstkeys.Clear(); 
            GC.Collect();
            return retValue;
        }

        private String CalculateMD5Hash(String salt, String pkey)
        {
            // ASCII encoding replaces each non-ASCII character with '?', so such inputs hash the
            // same as their '?' forms.
            var input = Encoding.ASCII.GetBytes(salt + pkey);
            var hash = MD5.Create().ComputeHash(input);
            return Convert.ToBase64String(hash);
        }
    }
}
