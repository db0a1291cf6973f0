/*
 * Builds the v1_2 payer list: the history-payer children ordered by their nom_pp attribute,
 * followed by the payer from the last payer-tag child. Code and name are read with GetAttribute,
 * so absent attributes become empty strings.
 */
using System.Collections.Generic;

using System.Xml;

namespace LordaLia.CryptoDoc.Fdu92.Ixnotra
{
	class GetPayers
	{
		internal List<PayerInfo_v1_2> Process(XmlDocument ixnotra_fdu92)
		{
			if (ixnotra_fdu92 == null || ixnotra_fdu92.DocumentElement == null || ixnotra_fdu92.ChildNodes == null)
			{
				return null;
			}

            SortedList<string, PayerInfo_v1_2> hstr_payers = new SortedList<string, PayerInfo_v1_2>();
            PayerInfo_v1_2 payer = null;
			foreach (XmlNode tag in ixnotra_fdu92.DocumentElement.ChildNodes)
			{
				XmlElement tag_record = tag as XmlElement;
				if (tag_record == null)
				{
					continue;
				}

                if (tag_record.Name == IxnotraDocInfo.IxnotraPayerTagName)
                {
                    payer = new PayerInfo_v1_2();
                    payer.Code = tag_record.GetAttribute("code");
                    payer.Name = tag_record.GetAttribute("name");
                }
                else if (tag_record.Name == IxnotraDocInfo.IxnotraHstrPayerTagName)
                {
                    PayerInfo_v1_2 hstr_payer = new PayerInfo_v1_2();
                    hstr_payer.Code = tag_record.GetAttribute("code");
                    hstr_payer.Name = tag_record.GetAttribute("name");

                    // Keys compare as strings, so nom_pp "10" sorts before "2", and a repeated
                    // nom_pp makes SortedList.Add throw ArgumentException.
                    hstr_payers.Add(tag_record.GetAttribute("nom_pp"), hstr_payer);
                }
			}

            List<PayerInfo_v1_2> list = new List<PayerInfo_v1_2>();
            foreach(KeyValuePair<string, PayerInfo_v1_2> kvp in hstr_payers)
            {
                list.Add(kvp.Value);
            }

            // This entry is appended even when it is null because no payer tag was found, so the
            // list always has at least one entry and this payer is always last.
            list.Add(payer);
            return list;
		}
	}
}
