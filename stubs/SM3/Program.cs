// Stands in for the SM3.exe tool that RENVINIX carries in Properties.Resources.SM3:
// given one file, prints "success:" and the file's SM3 digest, computed by BouncyCastle.
using System;
using System.IO;
using Org.BouncyCastle.Crypto.Digests;

namespace RENVINIX
{
    class Program
    {
        static void Main(string[] args)
        {
            SM3Digest digest = new SM3Digest();
            byte[] buffer = new byte[65536];
            using (FileStream file = File.OpenRead(args[0]))
            {
                int read;
                while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    digest.BlockUpdate(buffer, 0, read);
                }
            }
            byte[] hash = new byte[digest.GetDigestSize()];
            digest.DoFinal(hash, 0);
            Console.WriteLine("success:" + BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant());
        }
    }
}
