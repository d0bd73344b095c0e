/*
 * Checks this machine against an RSA signature stored in a file, using a public key embedded in
 * resources. VerifyResult builds the signed text from a volume serial number and a network
 * adapter's physical address, and verifies it twice. It also compares a caller-supplied token with
 * one derived from the key, and returns false on any failure or exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.IO;
using System.Management;

namespace ProtocolServer.Code
{
    class CryptoProtect
    {
        String hashedDataSignedFileName = "Data\\CB61M.key";

        public CryptoProtect()
        {
        }

        /// <summary>
        /// Builds a 20-character uppercase hex token by folding the 20-byte SHA-1 of the key blob
        /// in half. Byte x is XORed with byte 19 - x, so byte 0 pairs with 19 and byte 9 with 10.
        /// </summary>
        private String GetPublicKeyToken()
        {
            Byte[] pubKeyBytes = ProtocolServer.Properties.Resources.PublicKey;
            SHA1Managed sha1 = new SHA1Managed();
            Byte[] hashBytes = sha1.ComputeHash(pubKeyBytes);
            Byte[] hashBytes8 = new Byte[hashBytes.Length / 2];
            Array.Copy(hashBytes, hashBytes8, hashBytes8.Length);
            String pubKeyHash = "";
            for (Int32 x = 0; x < hashBytes8.Length; x++)
            {
                hashBytes8[x] ^= hashBytes[hashBytes.Length - 1 - x];
                pubKeyHash += String.Format("{0:x2}", hashBytes8[x]).ToUpper();
            }
            return pubKeyHash;
        }

        public Boolean VerifyResult(String manualPublicKeyToken)
        {
            try
            {
                UnicodeEncoding uEncoding = new UnicodeEncoding();
                // The signed text is "{volume serial}_{MAC}" in UTF-16 little-endian, so the
                // signature must have been made over exactly those bytes.
                Byte[] rgb = uEncoding.GetBytes(String.Format("{0}_{1}", GetSerialNumberHDD(0), GetMacAddress()));
                Byte[] publicKeyPair = ProtocolServer.Properties.Resources.PublicKey;
                RSACryptoServiceProvider rsaSimple = new RSACryptoServiceProvider();
                rsaSimple.ImportCspBlob(publicKeyPair);

                Byte[] hashedDataSigned;

                using (FileStream fileSigned = File.OpenRead(hashedDataSignedFileName))
                {
                    hashedDataSigned = new Byte[fileSigned.Length];
                    fileSigned.Read(hashedDataSigned, 0, hashedDataSigned.Length);
                }
                // VerifyData hashes rgb itself, while VerifyHash below checks a precomputed SHA-1
                // against the same signature; both must pass.
                Boolean reult = rsaSimple.VerifyData(rgb, CryptoConfig.MapNameToOID("SHA1"), hashedDataSigned);

                SHA1Managed sha1All = new SHA1Managed();
                Byte[] hash1 = sha1All.ComputeHash(rgb);
                Boolean reult1 = rsaSimple.VerifyHash(hash1, CryptoConfig.MapNameToOID("SHA1"), hashedDataSigned);

                // Uppercasing the caller's token matches the uppercase hex from GetPublicKeyToken;
                // a null token throws here and the catch returns false.
                Boolean reult2 = String.Equals(manualPublicKeyToken.ToUpper(), GetPublicKeyToken());

                return reult && reult1 && reult2;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the physical address of the first interface that passes the status test, or an
        /// empty string if none does, which leaves the signed text ending in "_".
        /// </summary>
        private String GetMacAddress()
        {
            String macAddresses = "";
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Down)
                {
                    macAddresses = nic.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return macAddresses;
        }

        public String GetSerialNumberHDD(int num)
        {
            string[] drives = Environment.GetLogicalDrives();

            List<String> key = new List<String>();
            foreach (string str in drives)
            {
                string strTmp = String.Format("Win32_LogicalDisk.DeviceID=\"{0}:\"", str.Substring(0, 1));
                ManagementObject disk = new ManagementObject(strTmp);

                disk.Get();
                Object obj = disk["VolumeSerialNumber"];
                if (obj != null)
                    key.Add(obj.ToString());
            }
            // An index at or past the list size falls back to the first serial; if no drive
            // reported a serial, key[0] throws.
            int n = Math.Abs(num) < key.Count ? num : 0;
            return key[n];
        }
    }
}
