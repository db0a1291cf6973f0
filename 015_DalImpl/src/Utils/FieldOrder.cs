/*
 * Carries one sort key for a paged query, a member name plus a Direction, both serialized as data
 * members.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordaLia.WebOffice.Dom.Utils
{
    [DataContract]
    public class FieldOrder
    {
        [DataMember]
        public string Name{get;set;}

        private Direction _dir;
        [DataMember]
        public Direction Dir { get { return _dir; } set { _dir = value; } }
    }
}
