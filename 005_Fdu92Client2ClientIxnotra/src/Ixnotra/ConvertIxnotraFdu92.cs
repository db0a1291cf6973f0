/*
 * Converts an Ixnotra FDU-92 XML document into the EFdu92 object graph for three schema flavours:
 * the base model, v1_1 and v1_2. Each approving builder first checks the root tag and returns null
 * on a mismatch. It then reads root attributes, the first PAYER child, the reference-document
 * children with their payment children, and the GU-57 children. It does this through parallel
 * per-version helpers that share ReadAttr, FindTag and the date and payment-kind mappings. The
 * agreed and one-side builders call the matching approving builder first and pass its null
 * straight through, then add client notes, a history payer or GU-23 act data.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace LordaLia.CryptoDoc.Fdu92.Ixnotra
{
	/// <summary>
	/// Holds no fields, so every call builds a fresh object graph and nothing carries over between
	/// conversions.
	/// </summary>
	public class ConvertIxnotraFdu92
	{
		/// <summary>
		/// Builds the base-model document; the argument itself must not be null because its
		/// DocumentElement is read before any other check.
		/// </summary>
		public EFdu92 ToEFdu92Approving(XmlDocument ixnotra_fdu92)
		{
			// A missing root or a root with a different name yields null instead of a partial
			// document; every other public builder depends on this null.
			if (ixnotra_fdu92.DocumentElement == null || ixnotra_fdu92.DocumentElement.Name != IxnotraDocInfo.IxnotraMainTagName)
			{
				return null;
			}

			XmlElement tag_FDU92 = ixnotra_fdu92.DocumentElement;

			EFdu92 ret = new EFdu92();

			// The wrapper chain is ret.Data -> approving_data.doc -> doc; linking it first is
			// harmless because the later assignments fill the same referenced objects.
			ApprovingData approving_data = new ApprovingData();
			ret.Data = approving_data;
			
			Fdu92Base doc = new Fdu92Base();
			approving_data.doc = doc;

			doc.General = new GeneralInfo();
			// ReadAttr returns null for an absent attribute, so a missing date or num stays null
			// rather than becoming an empty string.
			doc.General.Date = ReadAttr(tag_FDU92, "date");
			doc.General.Number = ReadAttr(tag_FDU92, "num");
			doc.General.PaymentKind = IxnotraPayment2EFdu92Payment(ReadAttr(tag_FDU92, "pay_type"));
			// The total is recomputed from the payment amounts instead of being read from the
			// root; it is null when any amount fails to parse.
			doc.General.Sum = CalcTotalIxnotraSum(tag_FDU92);
			
			doc.Station = new StationInfo();
			doc.Station.Code = ReadAttr(tag_FDU92, "stn_mount");
			doc.Station.Name = ReadAttr(tag_FDU92, "stn_mount_name");
			doc.Station.RoadShortName = ReadAttr(tag_FDU92, "road_short_name");

			// Only the first PAYER child is used; when there is none, CargoOwner and Payer are
			// left unset.
			XmlElement tag_payer = FindTag(tag_FDU92, "PAYER");
			if (tag_payer != null)
			{
				doc.CargoOwner = new CargoOwnerInfo();
				doc.CargoOwner.Code = ReadAttr(tag_payer, "cargo_owner_code");
				doc.CargoOwner.Name = ReadAttr(tag_payer, "cargo_owner_name");
				doc.CargoOwner.AgentSubcode = ReadAttr(tag_payer, "eksped_subcode");
				doc.CargoOwner.Edrpou = ReadAttr(tag_payer, "cargo_owner_edrpou");
				doc.CargoOwner.BranchUnitNum = ReadAttr(tag_payer, "cargo_owner_bu_num");

				doc.Payer = new PayerInfo();
				doc.Payer.Code = ReadAttr(tag_payer, "code");
				doc.Payer.Name = ReadAttr(tag_payer, "name");
			}

			// Both arrays come back null, not empty, when the root has no matching children.
			doc.References = ConvertRefDocuments(tag_FDU92);
			doc.GU57s = ConvertGU57s(tag_FDU92);

			return ret;
		}

        /// <summary>
        /// Same mapping as ToEFdu92Approving with the v1_1 types, plus the expl_needs and
        /// auditor_sign root attributes.
        /// </summary>
        public EFdu92_v1_1 ToEFdu92_v1_1_Approving(XmlDocument ixnotra_fdu92)
        {
            if (ixnotra_fdu92.DocumentElement == null || ixnotra_fdu92.DocumentElement.Name != IxnotraDocInfo.IxnotraMainTagName)
            {
                return null;
            }

            XmlElement tag_FDU92 = ixnotra_fdu92.DocumentElement;

            EFdu92_v1_1 ret = new EFdu92_v1_1();

            ApprovingData_v1_1 approving_data = new ApprovingData_v1_1();
            ret.Data = approving_data;

            Fdu92Base_v1_1 doc = new Fdu92Base_v1_1();
            approving_data.doc = doc;

            doc.General = new GeneralInfo_v1_1();
            doc.General.Date = ReadAttr(tag_FDU92, "date");
            doc.General.Number = ReadAttr(tag_FDU92, "num");
            doc.General.PaymentKind = IxnotraPayment2EFdu92Payment(ReadAttr(tag_FDU92, "pay_type"));
            doc.General.Sum = CalcTotalIxnotraSum(tag_FDU92);
            doc.General.Expl_needs = ReadAttr(tag_FDU92, "expl_needs");
            doc.General.Auditor_sign = ReadAttr(tag_FDU92, "auditor_sign");

            doc.Station = new StationInfo_v1_1();
            doc.Station.Code = ReadAttr(tag_FDU92, "stn_mount");
            doc.Station.Name = ReadAttr(tag_FDU92, "stn_mount_name");
            doc.Station.RoadShortName = ReadAttr(tag_FDU92, "road_short_name");

            XmlElement tag_payer = FindTag(tag_FDU92, "PAYER");
            if (tag_payer != null)
            {
                doc.CargoOwner = new CargoOwnerInfo_v1_1();
                doc.CargoOwner.Code = ReadAttr(tag_payer, "cargo_owner_code");
                doc.CargoOwner.Name = ReadAttr(tag_payer, "cargo_owner_name");
                doc.CargoOwner.AgentSubcode = ReadAttr(tag_payer, "eksped_subcode");
                doc.CargoOwner.Edrpou = ReadAttr(tag_payer, "cargo_owner_edrpou");
                doc.CargoOwner.BranchUnitNum = ReadAttr(tag_payer, "cargo_owner_bu_num");

                doc.Payer = new PayerInfo_v1_1();
                doc.Payer.Code = ReadAttr(tag_payer, "code");
                doc.Payer.Name = ReadAttr(tag_payer, "name");
            }

            doc.References = ConvertRefDocuments_v1_1(tag_FDU92);
            doc.GU57s = ConvertGU57s_v1_1(tag_FDU92);

            return ret;
        }

        /// <summary>
        /// Builds the v1_2 document; unlike the older versions, the Payer comes from the
        /// hstr_payers list rather than from the PAYER attributes, which here feed only CargoOwner.
        /// </summary>
        public EFdu92_v1_2 ToEFdu92_v1_2_Approving(XmlDocument ixnotra_fdu92, List<PayerInfo_v1_2> hstr_payers)
        {
            if (ixnotra_fdu92.DocumentElement == null || ixnotra_fdu92.DocumentElement.Name != IxnotraDocInfo.IxnotraMainTagName)
            {
                return null;
            }
            // A null list is derived from the document itself; ToEFdu92OneSide_v1_2 relies on this
            // by passing null.
            if (hstr_payers == null)
            {
                hstr_payers = new GetPayers().Process(ixnotra_fdu92);
            }

            XmlElement tag_FDU92 = ixnotra_fdu92.DocumentElement;

            EFdu92_v1_2 ret = new EFdu92_v1_2();

            ApprovingData_v1_2 approving_data = new ApprovingData_v1_2();
            ret.Data = approving_data;

            Fdu92Base_v1_2 doc = new Fdu92Base_v1_2();
            approving_data.doc = doc;

            doc.General = new GeneralInfo_v1_2();
            doc.General.Date = ReadAttr(tag_FDU92, "date");
            doc.General.Number = ReadAttr(tag_FDU92, "num");
            doc.General.PaymentKind = IxnotraPayment2EFdu92Payment(ReadAttr(tag_FDU92, "pay_type"));
            doc.General.Sum = CalcTotalIxnotraSum(tag_FDU92);
            doc.General.Expl_needs = ReadAttr(tag_FDU92, "expl_needs");
            doc.General.Auditor_sign = ReadAttr(tag_FDU92, "auditor_sign");

            doc.Station = new StationInfo_v1_2();
            doc.Station.Code = ReadAttr(tag_FDU92, "stn_mount");
            doc.Station.Name = ReadAttr(tag_FDU92, "stn_mount_name");
            doc.Station.RoadShortName = ReadAttr(tag_FDU92, "road_short_name");

            XmlElement tag_payer = FindTag(tag_FDU92, "PAYER");
            if (tag_payer != null)
            {
                doc.CargoOwner = new CargoOwnerInfo_v1_2();
                doc.CargoOwner.Code = ReadAttr(tag_payer, "cargo_owner_code");
                doc.CargoOwner.Name = ReadAttr(tag_payer, "cargo_owner_name");
                doc.CargoOwner.AgentSubcode = ReadAttr(tag_payer, "eksped_subcode");
                doc.CargoOwner.Edrpou = ReadAttr(tag_payer, "cargo_owner_edrpou");
                doc.CargoOwner.BranchUnitNum = ReadAttr(tag_payer, "cargo_owner_bu_num");
                // The agreement and protocol fields exist only in the v1_2 cargo-owner type.
                doc.CargoOwner.Agr_type = ReadAttr(tag_payer, "agr_type");
                // An explicit agr_type_name attribute wins even when it is empty; only when it is
                // absent is the name looked up from agr_type, giving null for an absent or unknown
                // code.
                doc.CargoOwner.Agr_type_name = tag_payer.HasAttribute("agr_type_name") ? ReadAttr(tag_payer, "agr_type_name") : AgreementType2Name(ReadAttr(tag_payer, "agr_type"));
                doc.CargoOwner.Agr_num = ReadAttr(tag_payer, "agr_num");
                doc.CargoOwner.Agr_date = ReadAttr(tag_payer, "agr_date");
                doc.CargoOwner.Prot_num = ReadAttr(tag_payer, "prot_num");
                doc.CargoOwner.Prot_date = ReadAttr(tag_payer, "prot_date");
            }

            // GetPayers puts history payers first, sorted by nom_pp, and the PAYER entry last, so
            // element 0 is the lowest-keyed history payer, or the PAYER entry when no history
            // payer exists.
            if (hstr_payers != null && hstr_payers.Count > 0)
            {
                doc.Payer = new PayerInfo_v1_2();
                doc.Payer.Code = hstr_payers[0].Code;
                doc.Payer.Name = hstr_payers[0].Name;
            }

            doc.References = ConvertRefDocuments_v1_2(tag_FDU92);
            doc.GU57s = ConvertGU57s_v1_2(tag_FDU92);

            return ret;
        }

        /// <summary>
        /// Maps agreement-type codes "1" through "8" to fixed display names; null, empty and any
        /// other code give null.
        /// </summary>
        private string AgreementType2Name(string type)
        {
            if (String.IsNullOrEmpty(type)) return null;

            switch (type)
            {
            case "1":
                return "Договір про надання послуг з організації перевезення 2020";
            case "2":
                return "Договір ОДА";
            case "3":
                return "Договір про надання транспортно-експедиторських послуг";
            case "4":
                return "Договір про надання транспортно-експедиторських послуг філією ЦТС Ліски";
            case "5":
                return "Договір про надання термінальних послуг";
            case "6":
                return "Договір про надання інтермодальних послуг";
            case "7":
                return "Договір ЦВО";
            case "8":
                return "Договір УСТО";
            default:
                return null;
            }
        }

		/// <summary>
		/// Adds client notes on top of the base approving document.
		/// </summary>
		public EFdu92 ToEFdu92Agreed(XmlDocument ixnotra_fdu92)
		{
			EFdu92 ret = ToEFdu92Approving(ixnotra_fdu92);
			if (ret == null)
			{
				return null;
			}

			List<Note> client_notes = new GetClientNotes().Process(ixnotra_fdu92);
			// When GetClientNotes finds no notes it returns null, and a null array is passed on
			// rather than an empty one.
			EFdu92 ret_with_notes = EFdu92.AddNotes(ret, client_notes != null ? client_notes.ToArray() : null);

			return ret_with_notes;
		}

        /// <summary>
        /// Computes the payer list once and passes it to the approving builder, so Payer and the
        /// added history payer both come from the same ordering.
        /// </summary>
        public EFdu92_v1_2 ToEFdu92Agreed_v1_2(XmlDocument ixnotra_fdu92)
        {
            List<PayerInfo_v1_2> hstr_payers = new GetPayers().Process(ixnotra_fdu92);

            EFdu92_v1_2 ret = ToEFdu92_v1_2_Approving(ixnotra_fdu92, hstr_payers);
            if (ret == null)
            {
                return null;
            }

            List<Note> client_notes = new GetClientNotes().Process(ixnotra_fdu92);
            EFdu92_v1_2 ret_with_notes = EFdu92_v1_2.AddNotes(ret, client_notes != null ? client_notes.ToArray() : null);

            // Element 1 exists only when there are at least two entries; with history payers A
            // (nom_pp "1") and B ("2") plus PAYER P, the list is [A, B, P], so Payer is A and B is
            // added here; with only A, the list is [A, P] and P is added.
            if (hstr_payers != null && hstr_payers.Count > 1)
            {
                EFdu92_v1_2.AddHstPayer(ret_with_notes, hstr_payers[1]);
            }

            return ret_with_notes;
        }

		/// <summary>
		/// Adds the GU-23 act number and date to the base approving document.
		/// </summary>
		public EFdu92 ToEFdu92OneSide(XmlDocument ixnotra_fdu92)
		{
			EFdu92 ret = ToEFdu92Approving(ixnotra_fdu92);
			if (ret == null)
			{
				return null;
			}

			// This null check cannot trigger once the approving step succeeded, because that step
			// already rejects a missing root.
			XmlElement tag_FDU92 = ixnotra_fdu92.DocumentElement;
			if (tag_FDU92 == null)
			{
				return null;
			}

			// GetAttribute is used directly, so absent gu23 attributes arrive as empty strings,
			// not null as ReadAttr would give.
			EFdu92 ret_gu23 = EFdu92.AddActGu23(ret, tag_FDU92.GetAttribute("gu23_num"), tag_FDU92.GetAttribute("gu23_date"));
			return ret_gu23;
		}

        /// <summary>
        /// The v1_2 one-side variant passes null so that the payers are derived inside the
        /// approving builder.
        /// </summary>
        public EFdu92_v1_2 ToEFdu92OneSide_v1_2(XmlDocument ixnotra_fdu92)
        {
            EFdu92_v1_2 ret = ToEFdu92_v1_2_Approving(ixnotra_fdu92, null);
            if (ret == null)
            {
                return null;
            }

            XmlElement tag_FDU92 = ixnotra_fdu92.DocumentElement;
            if (tag_FDU92 == null)
            {
                return null;
            }

            EFdu92_v1_2 ret_gu23 = EFdu92_v1_2.AddActGu23(ret, tag_FDU92.GetAttribute("gu23_num"), tag_FDU92.GetAttribute("gu23_date"));
            return ret_gu23;
        }

		/// <summary>
		/// Sums the amounts of every PAYMENT under every direct RECORD child and returns the total
		/// as a decimal string; a root with no records gives "0".
		/// </summary>
		private string CalcTotalIxnotraSum(XmlElement tag_FDU92)
		{
			if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
			{
				return null;
			}

			// Any parse failure inside GetIxnotraDocumentSum lands here and turns the whole total
			// into null instead of a partial sum.
			try
			{
				ulong ul_ret = 0;
				foreach (XmlNode tag_RECORD in tag_FDU92.ChildNodes)
				{
					XmlElement record = tag_RECORD as XmlElement;

					if (record != null && record.Name == "RECORD")
					{
						// Example: one record with payments of 100 and 250 and another with 50
						// gives "400".
						ul_ret += GetIxnotraDocumentSum(record);
					}
				}

				return ul_ret.ToString();
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Adds the amounts of the direct PAYMENT children of one record as unsigned integers;
		/// non-element children such as text or comments are skipped.
		/// </summary>
		private ulong GetIxnotraDocumentSum(XmlElement tag_Record)
		{
			if (tag_Record.ChildNodes == null)
			{
				return 0;
			}

			ulong ul_ret = 0;
			foreach (XmlNode tag_PAYMENT in tag_Record.ChildNodes)
			{
				XmlElement payment = tag_PAYMENT as XmlElement;
				if (payment != null && payment.Name == "PAYMENT")
				{
					// srv_sum takes priority over sum when both exist; for srv_sum="150" and
					// sum="120", 150 is counted.
					if (payment.HasAttribute("srv_sum"))
					{
						string srv_sum = payment.GetAttribute("srv_sum");
						// Convert.ToUInt64 throws on decimals, negatives or non-numeric text,
						// which the caller turns into a null total.
						ul_ret += Convert.ToUInt64(srv_sum);
					}
					else
					{
						// With no srv_sum, a missing sum reads as an empty string, which fails to
						// parse and so also nulls the total.
						string sum = payment.GetAttribute("sum");
						ul_ret += Convert.ToUInt64(sum);
					}
				}
			}
			return ul_ret;
		}

		/// <summary>
		/// Collects every direct GU-57 child in document order; the result is null rather than an
		/// empty array when there are none.
		/// </summary>
		private GU57[] ConvertGU57s(XmlElement tag_FDU92)
		{
			if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
			{
				return null;
			}

			List<GU57> list = new List<GU57>();
			foreach (XmlNode tag in tag_FDU92.ChildNodes)
			{
				XmlElement record = tag as XmlElement;
				if (record != null && record.Name == IxnotraDocInfo.IxnotraGU57TagName)
				{
					list.Add(ConvertGU57(record));
				}
			}

			if (list.Count > 0)
			{
				return list.ToArray();
			}

			return null;
		}

		/// <summary>
		/// Copies the GU-57 attributes as strings; note that the series attribute feeds the Seria
		/// property.
		/// </summary>
		private GU57 ConvertGU57(XmlElement tag_gu57)
		{
			GU57 gu57 = new GU57();
			gu57.Code = ReadAttr(tag_gu57, "code");
			gu57.Subcode = ReadAttr(tag_gu57, "subcode");
			gu57.Name = ReadAttr(tag_gu57, "name");
			
			// The date is cut to at most its first 10 characters, for example a 19-character
			// date-time value keeps only its first 10.
			gu57.Date = FormatDate4EFdu92(ReadAttr(tag_gu57, "date"));
			
			gu57.Sum = ReadAttr(tag_gu57, "sum");
			gu57.Num = ReadAttr(tag_gu57, "num");
			gu57.Seria = ReadAttr(tag_gu57, "series");
			return gu57;
		}

        /// <summary>
        /// Same collection rule as ConvertGU57s, producing the v1_1 types.
        /// </summary>
        private GU57_v1_1[] ConvertGU57s_v1_1(XmlElement tag_FDU92)
        {
            if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
            {
                return null;
            }

            List<GU57_v1_1> list = new List<GU57_v1_1>();
            foreach (XmlNode tag in tag_FDU92.ChildNodes)
            {
                XmlElement record = tag as XmlElement;
                if (record != null && record.Name == IxnotraDocInfo.IxnotraGU57TagName)
                {
                    list.Add(ConvertGU57_v1_1(record));
                }
            }

            if (list.Count > 0)
            {
                return list.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Identical field mapping to ConvertGU57, including the date truncation.
        /// </summary>
        private GU57_v1_1 ConvertGU57_v1_1(XmlElement tag_gu57)
        {
            GU57_v1_1 gu57 = new GU57_v1_1();
            gu57.Code = ReadAttr(tag_gu57, "code");
            gu57.Subcode = ReadAttr(tag_gu57, "subcode");
            gu57.Name = ReadAttr(tag_gu57, "name");

            gu57.Date = FormatDate4EFdu92(ReadAttr(tag_gu57, "date"));

            gu57.Sum = ReadAttr(tag_gu57, "sum");
            gu57.Num = ReadAttr(tag_gu57, "num");
            gu57.Seria = ReadAttr(tag_gu57, "series");
            return gu57;
        }

        /// <summary>
        /// Same collection rule as ConvertGU57s, producing the v1_2 types.
        /// </summary>
        private GU57_v1_2[] ConvertGU57s_v1_2(XmlElement tag_FDU92)
        {
            if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
            {
                return null;
            }

            List<GU57_v1_2> list = new List<GU57_v1_2>();
            foreach (XmlNode tag in tag_FDU92.ChildNodes)
            {
                XmlElement record = tag as XmlElement;
                if (record != null && record.Name == IxnotraDocInfo.IxnotraGU57TagName)
                {
                    list.Add(ConvertGU57_v1_2(record));
                }
            }

            if (list.Count > 0)
            {
                return list.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Identical field mapping to ConvertGU57, including the date truncation.
        /// </summary>
        private GU57_v1_2 ConvertGU57_v1_2(XmlElement tag_gu57)
        {
            GU57_v1_2 gu57 = new GU57_v1_2();
            gu57.Code = ReadAttr(tag_gu57, "code");
            gu57.Subcode = ReadAttr(tag_gu57, "subcode");
            gu57.Name = ReadAttr(tag_gu57, "name");

            gu57.Date = FormatDate4EFdu92(ReadAttr(tag_gu57, "date"));

            gu57.Sum = ReadAttr(tag_gu57, "sum");
            gu57.Num = ReadAttr(tag_gu57, "num");
            gu57.Seria = ReadAttr(tag_gu57, "series");
            return gu57;
        }

		/// <summary>
		/// Null and empty both become null; values of 10 characters or fewer pass through
		/// unchanged, and longer ones keep characters 0 to 9.
		/// </summary>
		private string FormatDate4EFdu92(string date)
		{
			if (date == null || date.Length == 0)
			{
				return null;
			}
			else if (date.Length <= 10)
			{
				return date;
			}
			else
			{
				return date.Substring(0, 10);
			}
		}

		/// <summary>
		/// Converts each direct reference-document child in document order, and GetClientNotes
		/// numbers references in the same order; returns null when there are none.
		/// </summary>
		private Reference[] ConvertRefDocuments(XmlElement tag_FDU92)
		{
			if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
			{
				return null;
			}

			List<Reference> list = new List<Reference>();
			foreach (XmlNode tag_RECORD in tag_FDU92.ChildNodes)
			{
				XmlElement tag_record = tag_RECORD as XmlElement;
				if (tag_record == null || tag_record.Name != IxnotraDocInfo.IxnotraRefDocumentTagName)
				{
					continue;
				}

				list.Add(ConvertRefDocument(tag_record));
			}

			if (list.Count == 0)
			{
				return null;
			}

			return list.ToArray();
		}

		/// <summary>
		/// Maps the docforma, docindex and docnumber attributes and attaches the payments that
		/// belong to this reference.
		/// </summary>
		private Reference ConvertRefDocument(XmlElement tag_record)
		{
			Reference reference = new Reference();
			reference.DocumentName = ReadAttr(tag_record, "docforma");
			reference.FormIndex = ReadAttr(tag_record, "docindex");
			reference.Number = ReadAttr(tag_record, "docnumber");
			reference.Payments = ConvertPayments(tag_record);
			return reference;
		}

        /// <summary>
        /// Same walk as ConvertRefDocuments, producing the v1_1 types.
        /// </summary>
        private Reference_v1_1[] ConvertRefDocuments_v1_1(XmlElement tag_FDU92)
        {
            if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
            {
                return null;
            }

            List<Reference_v1_1> list = new List<Reference_v1_1>();
            foreach (XmlNode tag_RECORD in tag_FDU92.ChildNodes)
            {
                XmlElement tag_record = tag_RECORD as XmlElement;
                if (tag_record == null || tag_record.Name != IxnotraDocInfo.IxnotraRefDocumentTagName)
                {
                    continue;
                }

                list.Add(ConvertRefDocument_v1_1(tag_record));
            }

            if (list.Count == 0)
            {
                return null;
            }

            return list.ToArray();
        }

        private Reference_v1_1 ConvertRefDocument_v1_1(XmlElement tag_record)
        {
            Reference_v1_1 reference = new Reference_v1_1();
            reference.DocumentName = ReadAttr(tag_record, "docforma");
            reference.FormIndex = ReadAttr(tag_record, "docindex");
            reference.Number = ReadAttr(tag_record, "docnumber");
            reference.Payments = ConvertPayments_v1_1(tag_record);
            return reference;
        }

        /// <summary>
        /// Same walk as ConvertRefDocuments, producing the v1_2 types.
        /// </summary>
        private Reference_v1_2[] ConvertRefDocuments_v1_2(XmlElement tag_FDU92)
        {
            if (tag_FDU92 == null || tag_FDU92.ChildNodes == null)
            {
                return null;
            }

            List<Reference_v1_2> list = new List<Reference_v1_2>();
            foreach (XmlNode tag_RECORD in tag_FDU92.ChildNodes)
            {
                XmlElement tag_record = tag_RECORD as XmlElement;
                if (tag_record == null || tag_record.Name != IxnotraDocInfo.IxnotraRefDocumentTagName)
                {
                    continue;
                }

                list.Add(ConvertRefDocument_v1_2(tag_record));
            }

            if (list.Count == 0)
            {
                return null;
            }

            return list.ToArray();
        }

        private Reference_v1_2 ConvertRefDocument_v1_2(XmlElement tag_record)
        {
            Reference_v1_2 reference = new Reference_v1_2();
            reference.DocumentName = ReadAttr(tag_record, "docforma");
            reference.FormIndex = ReadAttr(tag_record, "docindex");
            reference.Number = ReadAttr(tag_record, "docnumber");
            reference.Payments = ConvertPayments_v1_2(tag_record);
            return reference;
        }

		/// <summary>
		/// Converts the direct payment children of one reference in document order, matching the
		/// numbering GetClientNotes uses; returns null when there are none.
		/// </summary>
		private Payment[] ConvertPayments(XmlElement tag_record)
		{
			if (tag_record == null || tag_record.ChildNodes == null)
			{
				return null;
			}

			List<Payment> list = new List<Payment>();
			foreach (XmlNode tag_PAYMENT in tag_record.ChildNodes)
			{
				XmlElement tag_payment = tag_PAYMENT as XmlElement;
				if (tag_payment == null || tag_payment.Name != IxnotraDocInfo.IxnotraPaymentTagName)
				{
					continue;
				}

				list.Add(ConvertPayment(tag_payment));
			}

			if (list.Count == 0)
			{
				return null;
			}

			return list.ToArray();
		}

		/// <summary>
		/// Copies payment attributes as strings without any parsing, so malformed amounts pass
		/// through here even though they would null the computed total.
		/// </summary>
		private Payment ConvertPayment(XmlElement tag_payment)
		{
			Payment payment = new Payment();
			payment.Code = ReadAttr(tag_payment, "code");
			payment.Subcode = ReadAttr(tag_payment, "subcode");
			payment.Name = ReadAttr(tag_payment, "name");
			payment.Comment = ReadAttr(tag_payment, "comment");
			payment.Reason = ReadAttr(tag_payment, "reason");

			payment.UnitSum = ReadAttr(tag_payment, "unit_sum");
			// The srv_sum-over-sum priority matches GetIxnotraDocumentSum, but the fallback
			// applies only when srv_sum is absent; a present but empty srv_sum is kept as empty.
			payment.Sum = ReadAttr(tag_payment, "srv_sum");
			if (payment.Sum == null)
			{
				payment.Sum = ReadAttr(tag_payment, "sum");
			}

			payment.EstimateCost = ReadAttr(tag_payment, "expended_price");
			// expended_hours_fr takes priority, and plain expended_hours is read only when the _fr
			// attribute is absent.
			payment.expended_hours = ReadAttr(tag_payment, "expended_hours_fr");
			if (payment.expended_hours == null)
			{
				payment.expended_hours = ReadAttr(tag_payment, "expended_hours");
			}

			payment.ExpendedAxis = ReadAttr(tag_payment, "expended_axis");
			payment.ExpendedCntContainer = ReadAttr(tag_payment, "expended_cnt_container");
			payment.ExpendedCntWagon = ReadAttr(tag_payment, "expended_cnt_wagon");
			payment.ExpendedCount = ReadAttr(tag_payment, "expended_count");
			payment.ExpendedDays = ReadAttr(tag_payment, "expended_days");
			payment.ExpendedDaysRecipient = ReadAttr(tag_payment, "expended_days_recipient");
			payment.ExpendedDaysSender = ReadAttr(tag_payment, "expended_days_sender");
			// The attribute name is read exactly as spelled, so the source XML must use this
			// spelling.
			payment.ExpendedLength = ReadAttr(tag_payment, "expended_lenght");
			payment.ExpendedTime = ReadAttr(tag_payment, "expended_time");
			payment.ExpendedWeight = ReadAttr(tag_payment, "expended_weight");
			payment.Xrays = ReadAttr(tag_payment, "expended_radio");
			return payment;
		}

        /// <summary>
        /// Same walk as ConvertPayments, producing the v1_1 types.
        /// </summary>
        private Payment_v1_1[] ConvertPayments_v1_1(XmlElement tag_record)
        {
            if (tag_record == null || tag_record.ChildNodes == null)
            {
                return null;
            }

            List<Payment_v1_1> list = new List<Payment_v1_1>();
            foreach (XmlNode tag_PAYMENT in tag_record.ChildNodes)
            {
                XmlElement tag_payment = tag_PAYMENT as XmlElement;
                if (tag_payment == null || tag_payment.Name != IxnotraDocInfo.IxnotraPaymentTagName)
                {
                    continue;
                }

                list.Add(ConvertPayment_v1_1(tag_payment));
            }

            if (list.Count == 0)
            {
                return null;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Identical mapping and fallbacks to ConvertPayment.
        /// </summary>
        private Payment_v1_1 ConvertPayment_v1_1(XmlElement tag_payment)
        {
            Payment_v1_1 payment = new Payment_v1_1();
            payment.Code = ReadAttr(tag_payment, "code");
            payment.Subcode = ReadAttr(tag_payment, "subcode");
            payment.Name = ReadAttr(tag_payment, "name");
            payment.Comment = ReadAttr(tag_payment, "comment");
            payment.Reason = ReadAttr(tag_payment, "reason");

            payment.UnitSum = ReadAttr(tag_payment, "unit_sum");
            payment.Sum = ReadAttr(tag_payment, "srv_sum");
            if (payment.Sum == null)
            {
                payment.Sum = ReadAttr(tag_payment, "sum");
            }

            payment.EstimateCost = ReadAttr(tag_payment, "expended_price");
            payment.expended_hours = ReadAttr(tag_payment, "expended_hours_fr");
            if (payment.expended_hours == null)
            {
                payment.expended_hours = ReadAttr(tag_payment, "expended_hours");
            }

            payment.ExpendedAxis = ReadAttr(tag_payment, "expended_axis");
            payment.ExpendedCntContainer = ReadAttr(tag_payment, "expended_cnt_container");
            payment.ExpendedCntWagon = ReadAttr(tag_payment, "expended_cnt_wagon");
            payment.ExpendedCount = ReadAttr(tag_payment, "expended_count");
            payment.ExpendedDays = ReadAttr(tag_payment, "expended_days");
            payment.ExpendedDaysRecipient = ReadAttr(tag_payment, "expended_days_recipient");
            payment.ExpendedDaysSender = ReadAttr(tag_payment, "expended_days_sender");
            payment.ExpendedLength = ReadAttr(tag_payment, "expended_lenght");
            payment.ExpendedTime = ReadAttr(tag_payment, "expended_time");
            payment.ExpendedWeight = ReadAttr(tag_payment, "expended_weight");
            payment.Xrays = ReadAttr(tag_payment, "expended_radio");
            return payment;
        }

        /// <summary>
        /// Same walk as ConvertPayments, producing the v1_2 types.
        /// </summary>
        private Payment_v1_2[] ConvertPayments_v1_2(XmlElement tag_record)
        {
            if (tag_record == null || tag_record.ChildNodes == null)
            {
                return null;
            }

            List<Payment_v1_2> list = new List<Payment_v1_2>();
            foreach (XmlNode tag_PAYMENT in tag_record.ChildNodes)
            {
                XmlElement tag_payment = tag_PAYMENT as XmlElement;
                if (tag_payment == null || tag_payment.Name != IxnotraDocInfo.IxnotraPaymentTagName)
                {
                    continue;
                }

                list.Add(ConvertPayment_v1_2(tag_payment));
            }

            if (list.Count == 0)
            {
                return null;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Identical mapping and fallbacks to ConvertPayment.
        /// </summary>
        private Payment_v1_2 ConvertPayment_v1_2(XmlElement tag_payment)
        {
            Payment_v1_2 payment = new Payment_v1_2();
            payment.Code = ReadAttr(tag_payment, "code");
            payment.Subcode = ReadAttr(tag_payment, "subcode");
            payment.Name = ReadAttr(tag_payment, "name");
            payment.Comment = ReadAttr(tag_payment, "comment");
            payment.Reason = ReadAttr(tag_payment, "reason");

            payment.UnitSum = ReadAttr(tag_payment, "unit_sum");
            payment.Sum = ReadAttr(tag_payment, "srv_sum");
            if (payment.Sum == null)
            {
                payment.Sum = ReadAttr(tag_payment, "sum");
            }

            payment.EstimateCost = ReadAttr(tag_payment, "expended_price");
            payment.expended_hours = ReadAttr(tag_payment, "expended_hours_fr");
            if (payment.expended_hours == null)
            {
                payment.expended_hours = ReadAttr(tag_payment, "expended_hours");
            }

            payment.ExpendedAxis = ReadAttr(tag_payment, "expended_axis");
            payment.ExpendedCntContainer = ReadAttr(tag_payment, "expended_cnt_container");
            payment.ExpendedCntWagon = ReadAttr(tag_payment, "expended_cnt_wagon");
            payment.ExpendedCount = ReadAttr(tag_payment, "expended_count");
            payment.ExpendedDays = ReadAttr(tag_payment, "expended_days");
            payment.ExpendedDaysRecipient = ReadAttr(tag_payment, "expended_days_recipient");
            payment.ExpendedDaysSender = ReadAttr(tag_payment, "expended_days_sender");
            payment.ExpendedLength = ReadAttr(tag_payment, "expended_lenght");
            payment.ExpendedTime = ReadAttr(tag_payment, "expended_time");
            payment.ExpendedWeight = ReadAttr(tag_payment, "expended_weight");
            payment.Xrays = ReadAttr(tag_payment, "expended_radio");
            return payment;
        }

		/// <summary>
		/// Returns the first direct child element whose name matches exactly, or null; deeper
		/// descendants are not searched.
		/// </summary>
		private XmlElement FindTag(XmlElement tag_FDU92, string tag_name)
		{
			if (tag_FDU92.ChildNodes == null)
			{
				return null;
			}

			foreach (XmlNode tag_node in tag_FDU92.ChildNodes)
			{
				XmlElement tag = tag_node as XmlElement;
				if (tag == null || tag.Name != tag_name)
				{
					continue;
				}

				return tag;
			}

			return null;
		}

		/// <summary>
		/// Only the exact string "1" maps to cash; null, empty and every other value fall back to
		/// tehpd.
		/// </summary>
		private Fdu92PaymentKind IxnotraPayment2EFdu92Payment(string ixnotra_payment)
		{
			if (ixnotra_payment == null)
			{
				return Fdu92PaymentKind.tehpd;
			}

			if (ixnotra_payment == "1")
			{
				return Fdu92PaymentKind.cash;
			}

			return Fdu92PaymentKind.tehpd;
		}

		/// <summary>
		/// Returns null only when the attribute is absent, so callers can tell a missing attribute
		/// from an empty one; the element must not be null.
		/// </summary>
		private string ReadAttr(XmlElement fdu92_tag, string attr_name)
		{
			if (fdu92_tag.HasAttribute(attr_name))
			{
				return fdu92_tag.GetAttribute(attr_name);
			}
			else
			{
				return null;
			}
		}
	}
}
