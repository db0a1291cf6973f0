/*
 * Wraps one TicketExtContent as data-contract bytes together with a CMS signature over the MD5
 * hash of those bytes. Only the two private byte arrays travel on the wire. A sender calls
 * TrySetTicketExtContent, which serializes first and then signs, since signing hashes the
 * serialized bytes. A receiver calls TryGetTicketExtContent, which deserializes only after the
 * signature decodes and verifies, its signed hash matches the carried bytes and, optionally, a
 * given signer thumbprint is found. Checking and signing are virtual, so a subclass can replace
 * them.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace LordaLia.TicketServer
{
    [DataContract]
    public class TicketExtData
    {
        [DataMember]
        private byte[] _data;

        [DataMember]
        private byte[] _signature;

        private static byte[] Serialize(TicketExtContent ticket)
        {
            byte[] res;
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer ser = new DataContractSerializer(typeof(TicketExtContent));
                ser.WriteObject(ms, ticket);
                ms.Position = 0;
                res = ms.ToArray();
            }
            return res;
        }

        private static TicketExtContent Deserialize(byte[] data)
        {
            TicketExtContent res;
            using (MemoryStream ms = new MemoryStream(data))
            {
                DataContractSerializer ser = new DataContractSerializer(typeof(TicketExtContent));
                res = (TicketExtContent)ser.ReadObject(ms);
            }
            return res;
        }

        /// <summary>
        /// Returns false with null content when either array is missing or empty, or when the check
        /// fails. An exception from deserializing the bytes is not caught here and reaches the
        /// caller.
        /// </summary>
        public bool TryGetTicketExtContent(out TicketExtContent content, bool isCertValidate, string signerCertThumbprint = null)
        {
            bool res = false;
            content = null;
            if (_data != null && _data.Length > 0 && _signature!=null && _signature.Length>0 &&
                CheckSignature(isCertValidate, signerCertThumbprint))
            {
                content = Deserialize(_data);
                res = true;
            }
            return res;
        }

        public bool TrySetTicketExtContent(TicketExtContent content, X509Certificate2 signerCertificate, out string msg)
        {
            // Order matters: CreateSignature hashes _data, so _data must already hold the new
            // bytes. On a signing error the new data stays and the signature becomes null.
            _data = Serialize(content);
            _signature = CreateSignature(signerCertificate, out msg);

            // A signature that takes longer than five seconds is still stored, but msg then
            // carries the timing text, so the method reports false.
            return msg == null;
        }

        protected virtual bool CheckSignature(bool isCertValidate, string signerCertThumbprint = null)
        {
            bool res = false;
            try
            {
                SignedCms signedCms = new SignedCms();
                signedCms.Decode(_signature);
                // With isCertValidate false, only the signature itself is verified; with true, the
                // signer certificate chain is validated as well. Any failure throws and ends in
                // the catch, which gives false.
                signedCms.CheckSignature(!isCertValidate);
                byte[] md5hash1 = signedCms.ContentInfo.Content;
                byte[] md5hash2 = new MD5CryptoServiceProvider().ComputeHash(_data);
                // The signed content is the MD5 hash of _data, so it is compared byte by byte with
                // a fresh hash. If the lengths differ, the result stays false.
                if (md5hash1.Length == md5hash2.Length)
                {
                    res = true;
                    for (int i = 0; i < md5hash2.Length; ++i)
                    {
                        if (md5hash1[i] != md5hash2[i])
                        {
                            res = false;
                            break;
                        }
                    }
                }
                // The thumbprint is looked up only among certificates embedded in the signer
                // infos, with validOnly false, so an expired but matching certificate still
                // passes.
                if (res && !string.IsNullOrEmpty(signerCertThumbprint))
                {
                    X509Certificate2Collection signerClt = new X509Certificate2Collection();
                    foreach (SignerInfo signerInfo in signedCms.SignerInfos)
                    {
                        if (signerInfo.Certificate != null)
                        {
                            signerClt.Add(signerInfo.Certificate);
                        }
                    }
                    X509Certificate2Collection certClt = signerClt.Find(X509FindType.FindByThumbprint, signerCertThumbprint, false);
                    res = certClt.Count > 0;
                }
            }
            catch
            {
                res = false;
            }
            return res;
        }

        protected virtual byte[] CreateSignature(X509Certificate2 signerCertificate, out string msg)
        {
            byte[] signature = null;
            msg = null;
            byte[] md5data = new MD5CryptoServiceProvider().ComputeHash(_data, 0, _data.Length);
            try
            {
                ContentInfo contentInfo = new ContentInfo(md5data);
                SignedCms signedCms = new SignedCms(contentInfo);
                CmsSigner cmsSigner = new CmsSigner(signerCertificate);
                DateTime beginTime = DateTime.Now;
                signedCms.ComputeSignature(cmsSigner);
                TimeSpan totalTime = DateTime.Now - beginTime;
                if (totalTime > TimeSpan.FromSeconds(5.0))
                {
                    msg = string.Format("Signature was calculated in {0} sec", totalTime.TotalSeconds);
                }

                signature = signedCms.Encode();
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return signature;
        }
    }
}
