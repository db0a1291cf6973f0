/*
 * A plain holder for four string values about a direction; with no XML mapping attributes, a
 * serializer uses the property names as they stand.
 */
using System.Xml.Serialization;
using LordaLia.EDocs.Data;

namespace LordaLia.EDocs.Data
{
	public class Direction
	{
		public string DirIdRef { get; set; }
		public string DirIdStation { get; set; }
		public string DirNom { get; set; }
		public string DirName { get; set; }
	}
}
