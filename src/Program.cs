/*
 * Computes a hash of one file and saves it as a small XML document. Main reads the file path and
 * an algorithm switch from the arguments and dispatches to one of four wrappers. Each wrapper
 * passes a new algorithm instance to ComputeHash, which streams the file and returns hex digits.
 * The result is written under FCIV/FILE_ENTRY as a name element plus an element named after the
 * switch, and any exception is reported only by printing its message.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;

namespace FileHashConcol
{
    class Program
    {
        static void Main(string[] args)
        {
            string filePath = string.Empty;
            string type = string.Empty;
            try
            {
                // With no arguments nothing is done; if fewer arguments exist than the indexes
                // read below, the index access throws and the catch prints the message.
                if (args.Length > 0)
                {
                    filePath = args[0];
                    type = args[1];
                    string fileHashResult;
                    switch (type)
                    {
                        case "-md5":
                            fileHashResult = ComputeMD5Hash(filePath);
                            break;
                        case "-sha1":
                            fileHashResult = ComputeSHA1Hash(filePath);
                            break;
                        case "-sha256":
                            fileHashResult = ComputeSHA256Hash(filePath);
                            break;
                        case "-sha512":
                            fileHashResult = ComputeSHA512Hash(filePath);
                            break;
                        // Any unrecognized switch falls back to SHA-512 and rewrites type so the
                        // element name built below matches the hash actually computed.
                        default:
                            fileHashResult = ComputeSHA512Hash(filePath);
                            type = "-sha512";
                            break;                        
                    }
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", ""));
                    XmlNode fcivElement = xmlDoc.CreateElement("FCIV");
                    xmlDoc.AppendChild(fcivElement);
                    XmlNode fileEntryElement = xmlDoc.CreateElement("FILE_ENTRY");
                    XmlNode fileElement = xmlDoc.CreateElement("name");
                    fileElement.InnerText = filePath;
                    fileEntryElement.AppendChild(fileElement);
                    // The element name is the switch minus its first character, uppercased, so
                    // "-sha256" becomes "SHA256".
                    XmlNode hashElement = xmlDoc.CreateElement(type.Substring(1,type.Length-1).ToUpper());
                    hashElement.InnerText = fileHashResult;
                    fileEntryElement.AppendChild(hashElement);
                    fcivElement.AppendChild(fileEntryElement);
                    // The output path is taken from the fourth argument; the third is not read
                    // here.
                    xmlDoc.Save(args[3]);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static string ComputeMD5Hash(string FilePath)
        {
            return ComputeHash(FilePath, new MD5CryptoServiceProvider());
        }

        public static string ComputeSHA1Hash(string FilePath)
        {
            return ComputeHash(FilePath, new SHA1CryptoServiceProvider());
        }

        public static string ComputeSHA256Hash(string FilePath)
        {
            return ComputeHash(FilePath, new SHA256CryptoServiceProvider());
        }

        public static string ComputeSHA512Hash(string FilePath)
        {
            return ComputeHash(FilePath, new SHA512CryptoServiceProvider());
        }

        public static string ComputeHash(string FilePath, HashAlgorithm Algorithm)
        {
            FileStream fs = File.OpenRead(FilePath);
            try
            {
                // BitConverter yields text like "0A-1F"; removing the dashes gives "0A1F", two
                // uppercase hex characters per hash byte.
                return BitConverter.ToString(Algorithm.ComputeHash(fs)).Replace("-", "");
            }
            finally
            {
                // Closing in finally releases the file handle even when hashing throws.
                fs.Close();
            }
        }
    }
}
