/*
 * Wraps a serialized consignment and exposes it both as bytes and as signing data, parsing it into
 * a CONSIGNMENT object only when first needed. Each derived byte array is computed once and
 * cached. SetAttribute and AddSignature change the parsed object and clear the caches they affect,
 * so the next property read rebuilds them from the updated object.
 */
using System.Text;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class ConsignmentManager
    {
        /// <summary>
        /// Holds the constructor input until a mutation clears it; after that it is rebuilt from
        /// the parsed object as UTF-8.
        /// </summary>
        private byte[] _IxnotraConsignmentBytes;
        private byte[] _LastSignature;
        private byte[] _LastSignedBytes;
        private byte[] _BytesToBeSigned;
        /// <summary>
        /// Null until first needed; once parsed it is never reset, so it becomes the only source
        /// for every derived value.
        /// </summary>
        private CONSIGNMENT _IxnotraConsignment;

        public ConsignmentManager(byte[] ixnotraConsignment)
        {
            _IxnotraConsignmentBytes = ixnotraConsignment;
        }

        public byte[] IxnotraConsignment
        {
            get
            {
                return GetIxnotraConsignmentBytes();
            }
        }

        public byte[] LastSignature
        {
            get
            {
                return GetLastSignature();
            }
        }

        public byte[] LastSignedBytes
        {
            get
            {
                return GetLastSignedBytes();
            }
        }

        public byte[] BytesToBeSigned
        {
            get
            {
                return GetBytesToBeSigned();
            }
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            GetIxnotraConsignment().SetAttribute(attributeName, attributeValue);
            // Clearing these makes the next read re-serialize and recompute from the changed
            // object.
            _IxnotraConsignmentBytes = null;
            _BytesToBeSigned = null;
        }

        public void AddSignature(byte[] signature)
        {
            GetIxnotraConsignment().AddSignature(signature);
            // A new signature alters every derived value, so all four caches are cleared while the
            // parsed object is kept.
            _IxnotraConsignmentBytes = null;
            _LastSignature = null;
            _LastSignedBytes = null;
            _BytesToBeSigned = null;
        }

        private byte[] GetIxnotraConsignmentBytes()
        {
            if (_IxnotraConsignmentBytes == null)
            {
                // After SetAttribute or AddSignature the parsed object already exists, because
                // both call GetIxnotraConsignment before clearing this field.
                _IxnotraConsignmentBytes = _IxnotraConsignment.Serialize(System.Text.Encoding.UTF8);
            }
            return _IxnotraConsignmentBytes;
        }

        private CONSIGNMENT GetIxnotraConsignment()
        {
            if (_IxnotraConsignment == null)
            {
                // Parses the original bytes; this runs at most once, because the object is never
                // set back to null.
                _IxnotraConsignment = CONSIGNMENT.Deserialize(_IxnotraConsignmentBytes);
            }
            return _IxnotraConsignment;
        }

        private byte[] GetLastSignature()
        {
            if (_LastSignature == null)
            {
                _LastSignature = GetIxnotraConsignment().GetLastSignature();
            }
            return _LastSignature;
        }

        private byte[] GetLastSignedBytes()
        {
            if (_LastSignedBytes == null)
            {
                _LastSignedBytes = GetIxnotraConsignment().GetLastSignedBytes();
            }
            return _LastSignedBytes;
        }

        private byte[] GetBytesToBeSigned()
        {
            if (_BytesToBeSigned == null)
            {
                _BytesToBeSigned = GetIxnotraConsignment().GetBytesToBeSigned();
            }
            return _BytesToBeSigned;
        }
    }
}
