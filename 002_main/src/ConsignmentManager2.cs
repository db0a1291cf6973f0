/*
 * Wraps a consignment received as bytes and derives from it a new version of the document embedded
 * in the consignment's DSA section, along with the signature and signed data of that embedded
 * document. The consignment is deserialised once, on first need, and most derived values are
 * computed on their first read and kept in private fields; a null result is not kept, so it is
 * computed again on the next read. The exact runtime type of the embedded document, one of v1_2 to
 * v1_13, selects a branch that uses the matching OTPR, change and action types, and with no
 * embedded document a fresh v1_13 document is built from the consignment alone. The change kind
 * given to the constructor chooses between arrival changes and a general comparison, and is
 * rewritten from BILL_NO_EDITED to BILL_EDITED the first time a v1_2 document is processed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using LordaLia.CryptoLib2.Alrero.Canonicals2;
namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{

    /// <summary>
    /// Обертка над классом Consignment.CONSIGNMENT2 для работы со сформированными поручениями с транспортным КЭП.
    /// </summary>
    public class ConsignmentManager2
    {

        /// <summary>
        /// Сформированное поручение в двоичной форме.
        /// </summary>
        private byte[] _IxnotraConsignmentBytes;

        /// <summary>
        /// Последняя подпись.
        /// </summary>
        private byte[] _LastSignature;

        /// <summary>
        /// Последние подписанные данные.
        /// </summary>
        private byte[] _LastSignedBytes;

        /// <summary>
        /// Новый сформированный документ тсд учитывающий все изменения в поручении.
        /// </summary>
        private byte[] _BytesToBeSigned;


        /// <summary>
        /// Cache for GetChangesInDoc: the new document serialised again with data.prev_doc cleared.
        /// It stays null, so the work is redone on the next read, when re-reading the document
        /// gives null, when its type is none of v1_2 to v1_13, or when the document carries both
        /// changes and a signature.
        /// </summary>
        private byte[] _ChangesInDoc;

        /// <summary>
        /// новый документ тсд учитывающий все изменения в поручении.
        /// </summary>
        private QualeNixDoc _NewRwcDoc;

        /// <summary>
        /// Данные подписанного документа тсд
        /// </summary>
        private List<SignBlock> _SignedData;

        /// <summary>
        /// используется для построения нового документа тсд.
        /// </summary>
        private CONSIGNMENT _IxnotraConsignment;

        /// <summary>
        /// Chosen by the constructor. Arrive sends both GetNewRwcDoc and CompareConsAndQualeNixDoc
        /// to GenerateArriveChanges; any other value leads to GetChanges, and GetNewRwcDoc also
        /// passes it to GetChanges as the kind. In the v1_2 branches BILL_NO_EDITED is overwritten
        /// with BILL_EDITED, and because this is a field the new value stays for every later call
        /// on this instance.
        /// </summary>
        private QualeNixDocChangeKind _change_kind;

        /// <summary>
        /// Cache for CompareConsAndQualeNixDoc. It holds either a serialised change block or an
        /// empty array when the general comparison found no actions. The empty array is non-null,
        /// so a comparison with no actions is not repeated, and DiffConsAndQualeNixDoc turns that
        /// empty array into null for callers.
        /// </summary>
        private byte[] _DiffConsAndQualeNixDoc;

        #region Конструкторы

        /// <summary>
        /// Конструктор объекта.
        /// </summary>
        /// <param name="ixnotraConsignment">служебное поручение в двоичном виде.</param>
        /// <param name="change_kind">Тип изменений для поручения ТВК</param>
        public ConsignmentManager2(byte[] ixnotraConsignment, QualeNixDocChangeKind change_kind)
        {
            // Only the bytes are kept here; CONSIGNMENT.Deserialize runs in GetIxnotraConsignment
            // on the first read of any property that needs the consignment, so whatever that call
            // does with bad input happens then and not in the constructor.
            _IxnotraConsignmentBytes = ixnotraConsignment;
            // Stored unchanged; the v1_2 branches may later replace BILL_NO_EDITED with
            // BILL_EDITED in this field.
            _change_kind = change_kind;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Содержит сформированное поручение в двоичной форме.
        /// </summary>
        public byte[] IxnotraConsignment
        {
            // Returns the constructor's bytes when they were given; the serialising fallback in
            // GetIxnotraConsignmentBytes runs only when they were null.
            get { return GetIxnotraConsignmentBytes(); }
        }

        /// <summary>
        /// содержит последнюю подпись.
        /// </summary>
        public byte[] LastSignature
        {
            // Signature of the embedded document, read once and then cached; null when the
            // consignment has no DSA section or no embedded document.
            get { return GetLastSignature(); }
        }

        /// <summary>
        /// содержит последние подписанные данные.
        /// </summary>
        public byte[] LastSignedBytes
        {
            // Data of the last SignBlock in the embedded document's SignedData list; null when
            // there is no embedded document or the list is null or empty.
            get { return GetLastSignedBytes(); }
        }

        /// <summary>
        /// Canonical data of the new document built by GetNewRwcDoc. It is computed once, so it
        /// reflects the change kind held in the field at the first call that builds the new
        /// document.
        /// </summary>
        public byte[] BytesToBeSigned
        {
            get { return GetBytesToBeSigned(); }
        }

        /// <summary>
        /// The new document re-serialised without its prev_doc; see GetChangesInDoc for when this
        /// is null.
        /// </summary>
        public byte[] ChangesInDoc
        {
            get { return GetChangesInDoc(); }
        }

        /// <summary>
        /// Unlike most properties this one caches nothing itself: GetNewRwcDoc is called only to
        /// fill _NewRwcDoc, its return value is ignored, and the document is serialised again on
        /// every read.
        /// </summary>
        public byte[] RwcDoc
        {
            get
            {
                GetNewRwcDoc();
                // UTF8Encoding(false) writes UTF-8 without a byte-order mark. _NewRwcDoc is null
                // when the embedded document's type matches no branch in GetNewRwcDoc, and this
                // call then raises NullReferenceException.
                return _NewRwcDoc.Serialize(new UTF8Encoding(false));
            }
        }

        /// <summary>
        /// Gives callers null both when no comparison result exists and when the comparison found
        /// nothing, so null covers a missing embedded document, an unlisted document type, a failed
        /// OTPR conversion and an empty change list alike.
        /// </summary>
        public byte[] DiffConsAndQualeNixDoc
        {
            get {
                // The cached value may be the empty-array marker written by
                // CompareConsAndQualeNixDoc; the length test below turns it into null.
                byte[] diff = CompareConsAndQualeNixDoc();
                if (diff == null || diff.Length == 0)
                    return null;
                return diff;
            }
        }

        /// <summary>
        /// True only when the consignment deserialised and holds a DSA section with an embedded
        /// document. The document's version is not checked, so a type outside v1_2 to v1_13 also
        /// gives true, even though the builders in this class return null for it.
        /// </summary>
        public bool IsKnownRwcDoc()
        {
            // Deserialises the consignment on the first call; later calls reuse the cached object.
            CONSIGNMENT consignment = this.GetIxnotraConsignment();
            if (consignment != null && consignment.DSA != null && consignment.DSA.qualeNixDoc != null)
                return true;
            return false;
        }

        /// <summary>
        /// Возвращает список структур SignBlock, содержащих данные об ЭП на документе.
        /// </summary>
        public List<SignBlock> SignedData
        {
            get
            {
                // Only a non-null list is cached; each missing level below returns null without
                // storing anything, so the next read walks the chain again.
                if (_SignedData == null)
                {
                    // Each check below stops at the first missing level: no consignment, no DSA
                    // section, or no embedded document.
                    CONSIGNMENT consignment = GetIxnotraConsignment();
                    if (consignment == null)
                        return null;
                    if (consignment.DSA == null)
                        return null;
                    if (consignment.DSA.qualeNixDoc == null)
                        return null;
                    // If the embedded document's SignedData is itself null, the field stays null
                    // and this lookup runs again on the next read.
                    _SignedData = consignment.DSA.qualeNixDoc.SignedData;
                }
                return _SignedData;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Если данных в SignData не было, значит данные присутствуют в _IxnotraConsignment - преобразуем экземпляр в
        /// массив байт
        /// </summary>
        /// <returns>данные</returns>
        private byte[] GetIxnotraConsignmentBytes()
        {
            // _IxnotraConsignment is assigned only by GetIxnotraConsignment, which deserialises
            // these same bytes, so this fallback runs only when the constructor received null.
            if (_IxnotraConsignmentBytes == null)
            {
                // Serialised as UTF-8 without a byte-order mark, the same encoding the other
                // serialising calls in this class use for documents.
                _IxnotraConsignmentBytes = _IxnotraConsignment.Serialize(new UTF8Encoding(false));
            }
            return _IxnotraConsignmentBytes;
        }

        /// <summary>
        /// Получить последнюю подпись - последнюю структуру в поле SIGNED_DATA.
        /// </summary>
        /// <returns>последняя подпись</returns>
        private byte[] GetLastSignature()
        {
            // A null result is not cached; the embedded document is looked up again on the next
            // read.
            if (_LastSignature == null)
            {
                // GetIxnotraConsignment is called several times here but deserialises only on its
                // first call; later calls return the cached object.
                if (GetIxnotraConsignment().DSA == null || GetIxnotraConsignment().DSA.qualeNixDoc == null)
                    return null;

                QualeNixDoc doc = GetIxnotraConsignment().DSA.qualeNixDoc;
                // If Signature is null the field stays null, so this branch is entered again on
                // the next read.
                _LastSignature = doc.Signature;
            }
            return _LastSignature;
        }

        /// <summary>
        /// Получить последние подписанные данные - последнюю структуру в поле SIGNED_DATA.
        /// </summary>
        /// <returns>последние данные</returns>
        private byte[] GetLastSignedBytes()
        {
            // Like GetLastSignature, only a non-null result is cached.
            if (_LastSignedBytes == null)
            {
                if (GetIxnotraConsignment().DSA == null || GetIxnotraConsignment().DSA.qualeNixDoc == null)
                    return null;
                QualeNixDoc doc = GetIxnotraConsignment().DSA.qualeNixDoc;
                // Guards the index below: with an empty list Count - 1 would be -1.
                if (doc.SignedData == null || doc.SignedData.Count == 0)
                    return null;
                // The last block is at Count - 1; with three blocks it is index 2. Only that
                // block's data is taken; earlier blocks are ignored.
                _LastSignedBytes = doc.SignedData[doc.SignedData.Count - 1].data;
            }
            return _LastSignedBytes;
        }

        /// <summary>
        /// Формирует новый документ транспортно-сопроводительной документации с учетом
        /// всех внесенных в поручение изменений.
        /// </summary>
        /// <returns>Новый документ транспортно-сопроводительной документации.</returns>
        private byte[] GetBytesToBeSigned()
        {
            // Computed once; later reads return the same array even if _change_kind has changed
            // since.
            if (_BytesToBeSigned == null)
            {
                // Builds and caches the new document if needed; the returned value is not used
                // because the field itself is read on the next line.
                GetNewRwcDoc();
                // Raises NullReferenceException when GetNewRwcDoc could not build a document, that
                // is when the embedded document's type is none of v1_2 to v1_13.
                _BytesToBeSigned = _NewRwcDoc.CanonicalData;
            }
            return _BytesToBeSigned;
        }

        /// <summary>
        /// Формирует последовательность изменений в новом документе транспортно-сопроводительной документации.
        /// </summary>
        /// <returns>Последовательность изменений в новом поручении.</returns>
        private byte[] GetChangesInDoc()
        {
            // The result is cached only when a branch below reaches its Serialize call.
            if (_ChangesInDoc == null)
            {
                // Ensures _NewRwcDoc is built before it is serialised below.
                GetNewRwcDoc();
                // Serialises the new document and reads it back with UniversalDeserialize, so the
                // edits below are made on the object produced from those bytes rather than on
                // _NewRwcDoc itself.
                QualeNixDoc obj = QualeNixDoc.UniversalDeserialize(_NewRwcDoc.Serialize(new UTF8Encoding(false)));
                // A null result from UniversalDeserialize returns null without caching.
                if (obj == null)
                    return null;
                // GetType() == typeof(...) matches the exact runtime type only, so a class derived
                // from one of these types falls through every branch and the method returns null.
                // The branch order does not matter for the same reason.
                if (obj.GetType() == typeof(QualeNixDoc_v1_13))
                {
                    QualeNixDoc_v1_13 temp = (QualeNixDoc_v1_13)obj;
                    // The data section is written out without its previous document, so only this
                    // document's own content and changes are serialised.
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    // A document that carries both changes and a signature gives null, and nothing
                    // is cached.
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    // The cached result is the edited copy serialised as UTF-8 without a
                    // byte-order mark.
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_12))
                {
                    // Same steps as the v1_13 branch, using the v1_12 types.
                    QualeNixDoc_v1_12 temp = (QualeNixDoc_v1_12)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_11))
                {
                    // Same steps as the v1_13 branch, using the v1_11 types.
                    QualeNixDoc_v1_11 temp = (QualeNixDoc_v1_11)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_10))
                {
                    // Same steps as the v1_13 branch, using the v1_10 types.
                    QualeNixDoc_v1_10 temp = (QualeNixDoc_v1_10)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_9))
                {
                    // Same steps as the v1_13 branch, using the v1_9 types.
                    QualeNixDoc_v1_9 temp = (QualeNixDoc_v1_9)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_8))
                {
                    // Same steps as the v1_13 branch, using the v1_8 types.
                    QualeNixDoc_v1_8 temp = (QualeNixDoc_v1_8)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_7))
                {
                    // Same steps as the v1_13 branch, using the v1_7 types.
                    QualeNixDoc_v1_7 temp = (QualeNixDoc_v1_7)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_6))
                {
                    // Same steps as the v1_13 branch, using the v1_6 types.
                    QualeNixDoc_v1_6 temp = (QualeNixDoc_v1_6)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_5))
                {
                    // Same steps as the v1_13 branch, using the v1_5 types.
                    QualeNixDoc_v1_5 temp = (QualeNixDoc_v1_5)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_4))
                {
                    // Same steps as the v1_13 branch, using the v1_4 types.
                    QualeNixDoc_v1_4 temp = (QualeNixDoc_v1_4)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_3))
                {
                    // Same steps as the v1_13 branch, using the v1_3 types.
                    QualeNixDoc_v1_3 temp = (QualeNixDoc_v1_3)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
                else if (obj.GetType() == typeof(QualeNixDoc_v1_2))
                {
                    // Same steps as the v1_13 branch, using the v1_2 types; v1_2 is the oldest
                    // type handled, and any other type leaves the result null.
                    QualeNixDoc_v1_2 temp = (QualeNixDoc_v1_2)obj;
                    temp.data.prev_doc = null;
                    if (temp.data.prev_doc != null && temp.data.changes == null)
                        return null;
                    if (temp.data.changes != null && temp.signature != null)
                        return null;
                    _ChangesInDoc = temp.Serialize(new UTF8Encoding(false));
                }
            }
            // Null when no branch cached a result; the next read repeats the whole round trip.
            return _ChangesInDoc;
        }

        /// <summary>
        /// Сравнивает поручение с документом ТСД
        /// </summary>
        /// <returns>БЛОК из изменений КОРРЕКТИРОВОК</returns>
        private byte[] CompareConsAndQualeNixDoc()
        {
            // Computed once per instance; the empty-array marker also counts as computed, while a
            // null return does not.
            if (_DiffConsAndQualeNixDoc == null)
            {
                // Compares the consignment's current content with the OTPR held in its own
                // embedded document; both sides come from the same deserialised consignment.
                CONSIGNMENT cons = this.GetIxnotraConsignment();
                // Either a null consignment or a missing DSA section leads to the same early null
                // return as a missing embedded document.
                QualeNixDoc prev_doc = cons != null && cons.DSA != null ? cons.DSA.qualeNixDoc : null;
                if (prev_doc == null)
                    return null;//если тсд нет, то нет и изменений
                // The embedded document's exact runtime type picks the OTPR, change and converter
                // types for both sides of the comparison.
                if (prev_doc.GetType() == typeof(QualeNixDoc_v1_13))
                {
                    // The consignment is converted into the OTPR type of the embedded document's
                    // version, so both sides of the comparison have the same type. Branches v1_8
                    // to v1_13 pass null to ToOTPR; branches v1_2 to v1_7 call it without an
                    // argument.
                    OTPR_v1_13 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_13, OTPR_v1_13>(null);
                    // "as" yields null instead of throwing when ToOTPR returns some other type,
                    // which the check below then handles.
                    OTPR_v1_13 old_otpr = ((QualeNixDoc_v1_13)prev_doc).ToOTPR() as OTPR_v1_13;
                    // If either conversion fails, null is returned and nothing is cached, so the
                    // conversion is tried again on the next read.
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    // For Arrive the arrival-specific change block is serialised as is, even when
                    // it holds no actions.
                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_13 changes = GenerateArriveChanges(cons, old_otpr);
                        // The second Serialize argument is false throughout this method; the
                        // arrival and general paths serialise the change block the same way.
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        // The general comparison always uses the fixed mask CANCEL | STAMPS and
                        // ignores _change_kind, unlike GetNewRwcDoc, which passes _change_kind to
                        // GetChanges.
                        BaseChange_v1_13 changes = QualeNixDoc_v1_13.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        // Only a block with at least one action is serialised; a null block, a
                        // null action list or an empty list all count as no change.
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            // Empty array rather than null, so the comparison is marked as done
                            // and not repeated; DiffConsAndQualeNixDoc still reports it as null.
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_12))
                {
                    // Same steps as the v1_13 branch, using the v1_12 types.
                    OTPR_v1_12 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_12, OTPR_v1_12>(null);
                    OTPR_v1_12 old_otpr = ((QualeNixDoc_v1_12)prev_doc).ToOTPR() as OTPR_v1_12;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_12 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_12 changes = QualeNixDoc_v1_12.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_11))
                {
                    // Same steps as the v1_13 branch, using the v1_11 types.
                    OTPR_v1_11 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_11, OTPR_v1_11>(null);
                    OTPR_v1_11 old_otpr = ((QualeNixDoc_v1_11)prev_doc).ToOTPR() as OTPR_v1_11;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_11 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_11 changes = QualeNixDoc_v1_11.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_10))
                {
                    // Same steps as the v1_13 branch, using the v1_10 types.
                    OTPR_v1_10 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_10, OTPR_v1_10>(null);
                    OTPR_v1_10 old_otpr = ((QualeNixDoc_v1_10)prev_doc).ToOTPR() as OTPR_v1_10;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_10 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_10 changes = QualeNixDoc_v1_10.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_9))
                {
                    // Same steps as the v1_13 branch, using the v1_9 types; for v1_9 and older,
                    // GenerateArriveChanges builds the change block by hand instead of calling
                    // GetChanges.
                    OTPR_v1_9 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_9, OTPR_v1_9>(null);
                    OTPR_v1_9 old_otpr = ((QualeNixDoc_v1_9)prev_doc).ToOTPR() as OTPR_v1_9;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_9 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_9 changes = QualeNixDoc_v1_9.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_8))
                {
                    // Same steps as the v1_13 branch, using the v1_8 types.
                    OTPR_v1_8 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_8, OTPR_v1_8>(null);
                    OTPR_v1_8 old_otpr = ((QualeNixDoc_v1_8)prev_doc).ToOTPR() as OTPR_v1_8;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_8 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_8 changes = QualeNixDoc_v1_8.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_7))
                {
                    // From this branch down to v1_2, ToOTPR is called without an argument.
                    OTPR_v1_7 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_7, OTPR_v1_7>();
                    OTPR_v1_7 old_otpr = ((QualeNixDoc_v1_7)prev_doc).ToOTPR() as OTPR_v1_7;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_7 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_7 changes = QualeNixDoc_v1_7.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_6))
                {
                    // Same steps as the v1_7 branch, using the v1_6 types.
                    OTPR_v1_6 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_6, OTPR_v1_6>();
                    OTPR_v1_6 old_otpr = ((QualeNixDoc_v1_6)prev_doc).ToOTPR() as OTPR_v1_6;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_6 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_6 changes = QualeNixDoc_v1_6.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_5))
                {
                    // Same steps as the v1_7 branch, using the v1_5 types.
                    OTPR_v1_5 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_5, OTPR_v1_5>();
                    OTPR_v1_5 old_otpr = ((QualeNixDoc_v1_5)prev_doc).ToOTPR() as OTPR_v1_5;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_5 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_5 changes = QualeNixDoc_v1_5.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_4))
                {
                    // Same steps as the v1_7 branch, using the v1_4 types.
                    OTPR_v1_4 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_4, OTPR_v1_4>();
                    OTPR_v1_4 old_otpr = ((QualeNixDoc_v1_4)prev_doc).ToOTPR() as OTPR_v1_4;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_4 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_4 changes = QualeNixDoc_v1_4.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_3))
                {
                    // Same steps as the v1_7 branch, using the v1_3 types.
                    OTPR_v1_3 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_3, OTPR_v1_3>();
                    OTPR_v1_3 old_otpr = ((QualeNixDoc_v1_3)prev_doc).ToOTPR() as OTPR_v1_3;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_3 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        BaseChange_v1_3 changes = QualeNixDoc_v1_3.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else if (prev_doc.GetType() == typeof(QualeNixDoc_v1_2))
                {
                    // For v1_2 the kind BILL_NO_EDITED is replaced with BILL_EDITED. The change is
                    // written to the field, so it stays for later calls, including GetNewRwcDoc,
                    // which makes the same replacement for v1_2.
                    if (_change_kind == QualeNixDocChangeKind.BILL_NO_EDITED)
                        _change_kind = QualeNixDocChangeKind.BILL_EDITED;
                    // Unlike GetNewRwcDoc, which converts with BILL_EDITED, this conversion passes
                    // no change kind.
                    OTPR_v1_2 new_otpr = cons.ToOTPR<Consignment2QualeNixDoc_v1_2, OTPR_v1_2>();
                    OTPR_v1_2 old_otpr = ((QualeNixDoc_v1_2)prev_doc).ToOTPR() as OTPR_v1_2;
                    if (old_otpr == null || new_otpr == null)
                        return null;

                    if (_change_kind == QualeNixDocChangeKind.Arrive)
                    {
                        BaseChange_v1_2 changes = GenerateArriveChanges(cons, old_otpr);
                        _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                    }
                    else
                    {
                        // Same fixed mask CANCEL | STAMPS as the other versions; the replaced
                        // _change_kind only affects the Arrive test above.
                        BaseChange_v1_2 changes = QualeNixDoc_v1_2.GetChanges(old_otpr, new_otpr, QualeNixDocChangeKind.CANCEL | QualeNixDocChangeKind.STAMPS);
                        if (changes != null && changes.actions != null && changes.actions.Count > 0)
                        {
                            _DiffConsAndQualeNixDoc = changes.Serialize(new UTF8Encoding(false), false);
                        }
                        else
                        {
                            _DiffConsAndQualeNixDoc = new byte[] { };
                        }
                    }
                }
                else
                {

                    // An embedded document of any other runtime type gives null and is not cached,
                    // so the type checks run again on the next read.
                    return null;//нет такой версии ТСД!!!
                }
            }
            // Either a serialised change block, the empty-array marker, or null when the
            // comparison never stored anything.
            return _DiffConsAndQualeNixDoc;
        }

        /// <summary>
        /// Получить новый документ транспортного сопровождения.
        /// </summary>
        /// <returns>Новый документ транспортного сопровождения.</returns>
        private QualeNixDoc GetNewRwcDoc()
        {
            // Built once and shared by BytesToBeSigned, ChangesInDoc and RwcDoc, so they all
            // describe the same new document.
            if (_NewRwcDoc == null)
            {
                // With no DSA section or no embedded document there is nothing to build on, so a
                // new v1_13 document is built from the consignment alone.
                if (GetIxnotraConsignment().DSA == null || GetIxnotraConsignment().DSA.qualeNixDoc == null)
                {
                    // The newest document type is used for a document built from scratch, whatever
                    // version any earlier document might have had.
                    QualeNixDoc_v1_13 tsd = new QualeNixDoc_v1_13();
                    tsd.data = new DocumentData_v1_13();
                    // Here the stored _change_kind is passed to ToOTPR, while the branches below
                    // always convert with BILL_EDITED and pass _change_kind to GetChanges instead.
                    tsd.data.OTPR = GetIxnotraConsignment().
                        ToOTPR<Consignment2QualeNixDoc_v1_13, OTPR_v1_13>(_change_kind);
                    _NewRwcDoc = tsd;
                }
                else
                {
                    // This second lookup repeats the check above, so doc is non-null when this
                    // branch is reached.
                    QualeNixDoc doc = GetIxnotraConsignment().DSA.qualeNixDoc;
                    if (doc == null)
                        return null;

                    // The exact runtime type picks the version, as in CompareConsAndQualeNixDoc;
                    // an unlisted type leaves _NewRwcDoc null, and this method then returns null.
                    if (doc.GetType() == typeof(QualeNixDoc_v1_13))
                    {
                        QualeNixDoc_v1_13 tsd = (QualeNixDoc_v1_13)doc;
                        // The previous OTPR is read from the embedded document itself; the changes
                        // are computed against it.
                        OTPR_v1_13 prev_otpr = ((QualeNixDoc_v1_13)doc).ToOTPR() as OTPR_v1_13;
                        BaseChange_v1_13 changesInDoc;

                        // Arrive builds its change block from arrival data only; every other kind
                        // compares the whole OTPR converted from the consignment.
                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            // The consignment is converted with BILL_EDITED, and _change_kind is
                            // passed to GetChanges as the kind of change to record.
                            changesInDoc = QualeNixDoc_v1_13.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_13, OTPR_v1_13>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        // The document returned by AddChange, not tsd, is cached as the new
                        // document; the second argument is null in every branch.
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_12))
                    {
                        // Same steps as the v1_13 branch, using the v1_12 types.
                        QualeNixDoc_v1_12 tsd = (QualeNixDoc_v1_12)doc;
                        OTPR_v1_12 prev_otpr = ((QualeNixDoc_v1_12)doc).ToOTPR() as OTPR_v1_12;
                        BaseChange_v1_12 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_12.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_12, OTPR_v1_12>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_11))
                    {
                        // Same steps as the v1_13 branch, using the v1_11 types.
                        QualeNixDoc_v1_11 tsd = (QualeNixDoc_v1_11)doc;
                        OTPR_v1_11 prev_otpr = ((QualeNixDoc_v1_11)doc).ToOTPR() as OTPR_v1_11;
                        BaseChange_v1_11 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_11.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_11, OTPR_v1_11>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_10))
                    {
                        // Same steps as the v1_13 branch, using the v1_10 types.
                        QualeNixDoc_v1_10 tsd = (QualeNixDoc_v1_10)doc;
                        OTPR_v1_10 prev_otpr = ((QualeNixDoc_v1_10)doc).ToOTPR() as OTPR_v1_10;
                        BaseChange_v1_10 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_10.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_10, OTPR_v1_10>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_9))
                    {
                        // Same steps as the v1_13 branch, using the v1_9 types.
                        QualeNixDoc_v1_9 tsd = (QualeNixDoc_v1_9)doc;
                        OTPR_v1_9 prev_otpr = ((QualeNixDoc_v1_9)doc).ToOTPR() as OTPR_v1_9;
                        BaseChange_v1_9 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_9.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_9, OTPR_v1_9>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_8))
                    {
                        // Same steps as the v1_13 branch, using the v1_8 types.
                        QualeNixDoc_v1_8 tsd = (QualeNixDoc_v1_8)doc;
                        OTPR_v1_8 prev_otpr = ((QualeNixDoc_v1_8)doc).ToOTPR() as OTPR_v1_8;
                        BaseChange_v1_8 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_8.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_8, OTPR_v1_8>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_7))
                    {
                        // Same steps as the v1_13 branch, using the v1_7 types.
                        QualeNixDoc_v1_7 tsd = (QualeNixDoc_v1_7)doc;
                        OTPR_v1_7 prev_otpr = ((QualeNixDoc_v1_7)doc).ToOTPR() as OTPR_v1_7;
                        BaseChange_v1_7 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_7.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_7, OTPR_v1_7>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_6))
                    {
                        // Same steps as the v1_13 branch, using the v1_6 types.
                        QualeNixDoc_v1_6 tsd = (QualeNixDoc_v1_6)doc;
                        OTPR_v1_6 prev_otpr = ((QualeNixDoc_v1_6)doc).ToOTPR() as OTPR_v1_6;
                        BaseChange_v1_6 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_6.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_6, OTPR_v1_6>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_5))
                    {
                        // Same steps as the v1_13 branch, using the v1_5 types.
                        QualeNixDoc_v1_5 tsd = (QualeNixDoc_v1_5)doc;
                        OTPR_v1_5 prev_otpr = ((QualeNixDoc_v1_5)doc).ToOTPR() as OTPR_v1_5;
                        BaseChange_v1_5 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_5.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_5, OTPR_v1_5>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_4))
                    {
                        // Same steps as the v1_13 branch, using the v1_4 types.
                        QualeNixDoc_v1_4 tsd = (QualeNixDoc_v1_4)doc;
                        OTPR_v1_4 prev_otpr = ((QualeNixDoc_v1_4)doc).ToOTPR() as OTPR_v1_4;
                        BaseChange_v1_4 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_4.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_4, OTPR_v1_4>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_3))
                    {
                        // Same steps as the v1_13 branch, using the v1_3 types.
                        QualeNixDoc_v1_3 tsd = (QualeNixDoc_v1_3)doc;
                        OTPR_v1_3 prev_otpr = ((QualeNixDoc_v1_3)doc).ToOTPR() as OTPR_v1_3;
                        BaseChange_v1_3 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_3.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_3, OTPR_v1_3>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                    else if (doc.GetType() == typeof(QualeNixDoc_v1_2))
                    {
                        // The same BILL_NO_EDITED to BILL_EDITED replacement as in
                        // CompareConsAndQualeNixDoc; whichever method runs first makes it, and the
                        // field keeps it.
                        if (_change_kind == QualeNixDocChangeKind.BILL_NO_EDITED)
                            _change_kind = QualeNixDocChangeKind.BILL_EDITED;
                        QualeNixDoc_v1_2 tsd = (QualeNixDoc_v1_2)doc;
                        // A direct cast here, where the other branches use "as": if ToOTPR returns
                        // some other type, this line throws InvalidCastException instead of
                        // yielding null.
                        OTPR_v1_2 prev_otpr = (OTPR_v1_2)((QualeNixDoc_v1_2)doc).ToOTPR();
                        BaseChange_v1_2 changesInDoc;

                        if (_change_kind == QualeNixDocChangeKind.Arrive)
                        {
                            changesInDoc = GenerateArriveChanges(GetIxnotraConsignment(), prev_otpr);
                        }
                        else
                        {
                            changesInDoc = QualeNixDoc_v1_2.GetChanges(prev_otpr, GetIxnotraConsignment().
                            ToOTPR<Consignment2QualeNixDoc_v1_2, OTPR_v1_2>(QualeNixDocChangeKind.BILL_EDITED), _change_kind);
                        }
                        _NewRwcDoc = tsd.AddChange(changesInDoc, null);
                    }
                }
            }
            // Null only when the embedded document's type matched no branch; that result is not
            // cached, so the next call tries again.
            return _NewRwcDoc;
        }

        /// <summary>
        /// Builds an arrival change block by hand for v1_2: one update of the OTPR with the arrival
        /// and message times, then either an insert of the arrival recipient or the field-level
        /// changes between the old and new recipient. Overloads for v1_3 to v1_11 repeat these
        /// steps with their own types.
        /// </summary>
        private BaseChange_v1_2 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_2 prev_OTPR)
        {
            // The block is created as the arrival change type and handled through its BaseChange
            // base; the action list starts empty.
            BaseChange_v1_2 changes = new ArrivedChanges_v1_2();
            changes.actions = new List<CorrectAction_v1_2>();
            UpdateAction_v1_2 update_action = new UpdateAction_v1_2();
            // The update targets the OTPR element itself, so the first action always changes the
            // document's top level.
            update_action.target = "OTPR";
            // A fresh OTPR carrying only the two date fields, so the update holds the arrival and
            // message times and no other OTPR data.
            OTPR_v1_2 new_otpr = new OTPR_v1_2();
            // date_pr receives the consignment's arrival_time and date_grpol its message_time.
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            // The update is added first, so it always comes before the recipient action in the
            // list.
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            // With no RECIPIENT list the block keeps only the date update.
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    // ToString("D") formats an enum member as its integer value in decimal, for
                    // example a member whose value is 2 gives "2", so direction is compared as a
                    // numeric string.
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        // Only the first recipient with that direction is used; any later ones are
                        // ignored.
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            // Without an arrival recipient nothing is done for clients, and the block returned
            // holds just the date update.
            if (cons_recipient != null)
            {
                CorrectAction_v1_2 recipient_action = null;
                // Looks up the recipient client already held in the previous OTPR; its presence
                // decides between an insert and a comparison.
                OTPR_CLIENT_v1_2 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                // One converter instance turns the consignment's recipient into the OTPR client
                // type for either branch below.
                Consignment2QualeNixDoc_v1_2 cons_rwc = new Consignment2QualeNixDoc_v1_2();
                if (cl == null)
                {
                    // No recipient in the previous OTPR, so the new one is inserted as an
                    // additional CLIENT element.
                    recipient_action = new InsertAction_v1_2();
                    // The XPath-style index is 1-based and points one past the current end: three
                    // clients give CLIENT[4], and a null client list gives CLIENT[1].
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count+1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]", 
                        insertingIndex);
                    ((InsertAction_v1_2)recipient_action).data = cons_rwc.ToOtprClient_v1_2(cons_recipient);
                }
                else
                {
                    // A recipient already exists, so the new recipient is converted and compared
                    // with it instead of being inserted.
                    OTPR_CLIENT_v1_2 new_cl = cons_rwc.ToOtprClient_v1_2(cons_recipient);

                    // Both clients go through the same serialise-and-load steps so that
                    // WriteChangesInTag receives each one as the root element of its own
                    // XmlDocument.
                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    // The using blocks dispose each stream as soon as the XmlDocument has loaded
                    // it.
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    // Positions in the target path are 1-based, so the search starts at 1.
                    int clientIndex = 1;
                    // Finds the 1-based position of cl in CLIENTS with Compare. With CLIENTS [A,
                    // B, cl] the test fails at 1 and 2 and stops at 3; if nothing matches, the
                    // loop ends with clientIndex = Count + 1.
                    for ( ; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    // A miss is brought back to the last position: four clients and no match give
                    // 5, which becomes 4. An empty list gives 0.
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    // The path names the matched client element, for example OTPR/CLIENT[3].
                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    // WriteChangesInTag receives the change block together with the new and old
                    // client elements and the path, and works on that block directly; no separate
                    // recipient action is created in this branch.
                    QualeNixDoc_v1_2.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                // Only the insert branch sets recipient_action, so it is added here, after the
                // date update.
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            // The block always contains the date update and may also hold recipient actions; it is
            // never null.
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_3 types.
        /// </summary>
        private BaseChange_v1_3 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_3 prev_OTPR)
        {
            BaseChange_v1_3 changes = new ArrivedChanges_v1_3();
            changes.actions = new List<CorrectAction_v1_3>();
            UpdateAction_v1_3 update_action = new UpdateAction_v1_3();
            update_action.target = "OTPR";
            OTPR_v1_3 new_otpr = new OTPR_v1_3();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_3 recipient_action = null;
                OTPR_CLIENT_v1_3 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_3 cons_rwc = new Consignment2QualeNixDoc_v1_3();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_3();
                    // For example, two existing clients give CLIENT[3].
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_3)recipient_action).data = cons_rwc.ToOtprClient_v1_3(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_3 new_cl = cons_rwc.ToOtprClient_v1_3(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    // With CLIENTS [cl, B] the match is found at once and clientIndex stays 1.
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_3.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_4 types.
        /// </summary>
        private BaseChange_v1_4 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_4 prev_OTPR)
        {
            BaseChange_v1_4 changes = new ArrivedChanges_v1_4();
            changes.actions = new List<CorrectAction_v1_4>();
            UpdateAction_v1_4 update_action = new UpdateAction_v1_4();
            update_action.target = "OTPR";
            OTPR_v1_4 new_otpr = new OTPR_v1_4();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_4 recipient_action = null;
                OTPR_CLIENT_v1_4 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_4 cons_rwc = new Consignment2QualeNixDoc_v1_4();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_4();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_4)recipient_action).data = cons_rwc.ToOtprClient_v1_4(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_4 new_cl = cons_rwc.ToOtprClient_v1_4(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_4.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_5 types.
        /// </summary>
        private BaseChange_v1_5 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_5 prev_OTPR)
        {
            BaseChange_v1_5 changes = new ArrivedChanges_v1_5();
            changes.actions = new List<CorrectAction_v1_5>();
            UpdateAction_v1_5 update_action = new UpdateAction_v1_5();
            update_action.target = "OTPR";
            OTPR_v1_5 new_otpr = new OTPR_v1_5();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_5 recipient_action = null;
                OTPR_CLIENT_v1_5 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_5 cons_rwc = new Consignment2QualeNixDoc_v1_5();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_5();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_5)recipient_action).data = cons_rwc.ToOtprClient_v1_5(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_5 new_cl = cons_rwc.ToOtprClient_v1_5(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_5.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_6 types.
        /// </summary>
        private BaseChange_v1_6 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_6 prev_OTPR)
        {
            BaseChange_v1_6 changes = new ArrivedChanges_v1_6();
            changes.actions = new List<CorrectAction_v1_6>();
            UpdateAction_v1_6 update_action = new UpdateAction_v1_6();
            update_action.target = "OTPR";
            OTPR_v1_6 new_otpr = new OTPR_v1_6();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_6 recipient_action = null;
                OTPR_CLIENT_v1_6 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_6 cons_rwc = new Consignment2QualeNixDoc_v1_6();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_6();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_6)recipient_action).data = cons_rwc.ToOtprClient_v1_6(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_6 new_cl = cons_rwc.ToOtprClient_v1_6(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_6.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_7 types.
        /// </summary>
        private BaseChange_v1_7 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_7 prev_OTPR)
        {
            BaseChange_v1_7 changes = new ArrivedChanges_v1_7();
            changes.actions = new List<CorrectAction_v1_7>();
            UpdateAction_v1_7 update_action = new UpdateAction_v1_7();
            update_action.target = "OTPR";
            OTPR_v1_7 new_otpr = new OTPR_v1_7();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_7 recipient_action = null;
                OTPR_CLIENT_v1_7 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_7 cons_rwc = new Consignment2QualeNixDoc_v1_7();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_7();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_7)recipient_action).data = cons_rwc.ToOtprClient_v1_7(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_7 new_cl = cons_rwc.ToOtprClient_v1_7(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_7.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_8 types.
        /// </summary>
        private BaseChange_v1_8 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_8 prev_OTPR)
        {
            BaseChange_v1_8 changes = new ArrivedChanges_v1_8();
            changes.actions = new List<CorrectAction_v1_8>();
            UpdateAction_v1_8 update_action = new UpdateAction_v1_8();
            update_action.target = "OTPR";
            OTPR_v1_8 new_otpr = new OTPR_v1_8();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_8 recipient_action = null;
                OTPR_CLIENT_v1_8 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_8 cons_rwc = new Consignment2QualeNixDoc_v1_8();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_8();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_8)recipient_action).data = cons_rwc.ToOtprClient_v1_8(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_8 new_cl = cons_rwc.ToOtprClient_v1_8(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_8.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// For v1_13 the arrival block is not built by hand: it comes from GetChanges with the
        /// Arrive kind, comparing two reduced OTPRs that hold only stamps, clients and, on the new
        /// side, the two dates.
        /// </summary>
        private BaseChange_v1_13 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_13 prev_OTPR)
        {
            // The old side starts as an empty OTPR, so its dates stay at their defaults and only
            // its stamps and clients are taken from the previous document.
            OTPR_v1_13 old_prev_OTPR = new OTPR_v1_13();
            OTPR_v1_13 new_OTPR = new OTPR_v1_13();

            // The consignment is converted with the Arrive kind, and only its stamps, clients and
            // two dates are used below.
            OTPR_v1_13 cons_data = new_cons.ToOTPR<Consignment2QualeNixDoc_v1_13, OTPR_v1_13>(QualeNixDocChangeKind.Arrive);
            // new List<T>(source) makes a new list that holds the same elements, so the lists in
            // these reduced OTPRs are separate from the source lists while the elements themselves
            // are shared.
            if (prev_OTPR.SHTEMPELS != null) old_prev_OTPR.SHTEMPELS = new List<OTPR_SHTEMPEL_v1_13>(prev_OTPR.SHTEMPELS);
            if (cons_data.SHTEMPELS != null) new_OTPR.SHTEMPELS = new List<OTPR_SHTEMPEL_v1_13>(cons_data.SHTEMPELS);
            if (prev_OTPR.CLIENTS != null) old_prev_OTPR.CLIENTS = new List<OTPR_CLIENT_v1_13>(prev_OTPR.CLIENTS);
            if (cons_data.CLIENTS != null) new_OTPR.CLIENTS = new List<OTPR_CLIENT_v1_13>(cons_data.CLIENTS);
            // Dates are set only on the new side, so the comparison covers them against the old
            // side's defaults.
            new_OTPR.date_pr = cons_data.date_pr;
            new_OTPR.date_grpol = cons_data.date_grpol;

            // The result of GetChanges is returned unchanged, whether or not it holds any actions.
            BaseChange_v1_13 changes = QualeNixDoc_v1_13.GetChanges(old_prev_OTPR, new_OTPR, QualeNixDocChangeKind.Arrive);

            return changes;
        }

        /// <summary>
        /// Same steps as the v1_13 overload, using the v1_12 types.
        /// </summary>
        private BaseChange_v1_12 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_12 prev_OTPR)
        {
            OTPR_v1_12 old_prev_OTPR = new OTPR_v1_12();
            OTPR_v1_12 new_OTPR = new OTPR_v1_12();

            OTPR_v1_12 cons_data = new_cons.ToOTPR<Consignment2QualeNixDoc_v1_12, OTPR_v1_12>(QualeNixDocChangeKind.Arrive);
            // A null list on either side leaves that side's list unset, and GetChanges receives it
            // as null.
            if (prev_OTPR.SHTEMPELS != null)
                old_prev_OTPR.SHTEMPELS = new List<OTPR_SHTEMPEL_v1_12>(prev_OTPR.SHTEMPELS);
            if (cons_data.SHTEMPELS != null)
                new_OTPR.SHTEMPELS = new List<OTPR_SHTEMPEL_v1_12>(cons_data.SHTEMPELS);
            if (prev_OTPR.CLIENTS != null)
                old_prev_OTPR.CLIENTS = new List<OTPR_CLIENT_v1_12>(prev_OTPR.CLIENTS);
            if (cons_data.CLIENTS != null)
                new_OTPR.CLIENTS = new List<OTPR_CLIENT_v1_12>(cons_data.CLIENTS);
            new_OTPR.date_pr = cons_data.date_pr;
            new_OTPR.date_grpol = cons_data.date_grpol;

            BaseChange_v1_12 changes = QualeNixDoc_v1_12.GetChanges(old_prev_OTPR, new_OTPR, QualeNixDocChangeKind.Arrive);

            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_11 types; v1_11 is the newest version
        /// whose arrival block is built by hand.
        /// </summary>
        private BaseChange_v1_11 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_11 prev_OTPR)
        {
            BaseChange_v1_11 changes = new ArrivedChanges_v1_11();
            changes.actions = new List<CorrectAction_v1_11>();
            UpdateAction_v1_11 update_action = new UpdateAction_v1_11();
            update_action.target = "OTPR";
            OTPR_v1_11 new_otpr = new OTPR_v1_11();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_11 recipient_action = null;
                OTPR_CLIENT_v1_11 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_11 cons_rwc = new Consignment2QualeNixDoc_v1_11();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_11();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_11)recipient_action).data = cons_rwc.ToOtprClient_v1_11(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_11 new_cl = cons_rwc.ToOtprClient_v1_11(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_11.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_10 types.
        /// </summary>
        private BaseChange_v1_10 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_10 prev_OTPR)
        {
            BaseChange_v1_10 changes = new ArrivedChanges_v1_10();
            changes.actions = new List<CorrectAction_v1_10>();
            UpdateAction_v1_10 update_action = new UpdateAction_v1_10();
            update_action.target = "OTPR";
            OTPR_v1_10 new_otpr = new OTPR_v1_10();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_10 recipient_action = null;
                OTPR_CLIENT_v1_10 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_10 cons_rwc = new Consignment2QualeNixDoc_v1_10();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_10();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_10)recipient_action).data = cons_rwc.ToOtprClient_v1_10(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_10 new_cl = cons_rwc.ToOtprClient_v1_10(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_10.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Same steps as the v1_2 overload, using the v1_9 types.
        /// </summary>
        private BaseChange_v1_9 GenerateArriveChanges(CONSIGNMENT new_cons, OTPR_v1_9 prev_OTPR)
        {
            BaseChange_v1_9 changes = new ArrivedChanges_v1_9();
            changes.actions = new List<CorrectAction_v1_9>();
            UpdateAction_v1_9 update_action = new UpdateAction_v1_9();
            update_action.target = "OTPR";
            OTPR_v1_9 new_otpr = new OTPR_v1_9();
            new_otpr.date_pr = new_cons.arrival_time;
            new_otpr.date_grpol = new_cons.message_time;
            update_action.data = new_otpr;
            changes.actions.Add(update_action);

            CONS_RECIPIENT cons_recipient = null;
            if (new_cons.RECIPIENT != null)
            {
                foreach (CONS_RECIPIENT rec in new_cons.RECIPIENT)
                {
                    if (rec.direction == CONS_CLIENT.DIRECTION.BY_ARRIVAL.ToString("D"))
                    {
                        cons_recipient = rec;
                        break;
                    }
                }
            }
            if (cons_recipient != null)
            {
                CorrectAction_v1_9 recipient_action = null;
                OTPR_CLIENT_v1_9 cl = prev_OTPR.GetClient(OTPR_CLIENT_TYPE.RECEPIENT);
                Consignment2QualeNixDoc_v1_9 cons_rwc = new Consignment2QualeNixDoc_v1_9();
                if (cl == null)
                {
                    recipient_action = new InsertAction_v1_9();
                    int insertingIndex = prev_OTPR.CLIENTS != null ? prev_OTPR.CLIENTS.Count + 1 : 1;
                    recipient_action.target = string.Format("OTPR/CLIENT[{0}]",
                        insertingIndex);
                    ((InsertAction_v1_9)recipient_action).data = cons_rwc.ToOtprClient_v1_9(cons_recipient);
                }
                else
                {
                    OTPR_CLIENT_v1_9 new_cl = cons_rwc.ToOtprClient_v1_9(cons_recipient);

                    XmlDocument new_cl_xml = new XmlDocument();
                    XmlDocument old_cl_xml = new XmlDocument();
                    using (MemoryStream stream = new MemoryStream(new_cl.Serialize(Encoding.UTF8)))
                        new_cl_xml.Load(stream);
                    using (MemoryStream stream = new MemoryStream(cl.Serialize(Encoding.UTF8)))
                        old_cl_xml.Load(stream);
                    int clientIndex = 1;
                    for (; prev_OTPR.CLIENTS.Count > clientIndex - 1 && !prev_OTPR.CLIENTS[clientIndex - 1].Compare(cl); clientIndex++) ;
                    if (clientIndex > prev_OTPR.CLIENTS.Count)
                        clientIndex = prev_OTPR.CLIENTS.Count;

                    string target = string.Format("OTPR/CLIENT[{0}]", clientIndex);
                    QualeNixDoc_v1_9.WriteChangesInTag(changes, new_cl_xml.DocumentElement, old_cl_xml.DocumentElement, target);
                }
                if (recipient_action != null)
                    changes.actions.Add(recipient_action);
            }
            return changes;
        }

        /// <summary>
        /// Получить сформированное поручение транспортной компании.
        /// </summary>
        /// <returns>Сформированное поручение транспортной компании.</returns>
        private CONSIGNMENT GetIxnotraConsignment()
        {
            // Deserialised on first use and then shared by every method of the instance; changes
            // made to this object are seen by all later calls.
            if (_IxnotraConsignment == null)
            {
                // If Deserialize returns null, the field stays null and the next call deserialises
                // again.
                _IxnotraConsignment = CONSIGNMENT.Deserialize(_IxnotraConsignmentBytes);
            }
            return _IxnotraConsignment;
        }
        #endregion
    }
}
