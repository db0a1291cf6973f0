/*
 * Declares the six concrete change-set classes. Each differs only in the namespace of its changes
 * root element and in the change kind that GetOperation reports.
 */
using System.Xml.Serialization;


namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// All six share the root name changes, so Deserialize and GetNamespace tell them apart only by
    /// this namespace.
    /// </summary>
    [XmlRoot("changes", Namespace= BaseChange_v1_2.ns_project_changes_v1_2)]
    public class ProjectChanges_v1_2 : BaseChange_v1_2
    {
        #region QualeNixDocChanges implementation
        /// <summary>
        /// Overrides a member inherited through QualeNixDocChanges and reports the fixed kind for
        /// this class.
        /// </summary>
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Project;
        }
        #endregion QualeNixDocChanges implementation
    }


    [XmlRoot("changes", Namespace = BaseChange_v1_2.ns_accept_changes_v1_2)]
    public class AcceptChanges_v1_2 : BaseChange_v1_2
    {
        #region QualeNixDocChanges implementation
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Accept;
        }
        #endregion QualeNixDocChanges implementation
    }


    [XmlRoot("changes", Namespace = BaseChange_v1_2.ns_resend_changes_v1_2)]
    public class ResendChanges_v1_2 : BaseChange_v1_2
    {
        #region QualeNixDocChanges implementation
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Resend;
        }
        #endregion QualeNixDocChanges implementation
    }


    [XmlRoot("changes", Namespace = BaseChange_v1_2.ns_arrived_changes_v1_2)]
    public class ArrivedChanges_v1_2 : BaseChange_v1_2
    {
        #region QualeNixDocChanges implementation
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Arrive;
        }
        #endregion QualeNixDocChanges implementation
    }


    [XmlRoot("changes", Namespace = BaseChange_v1_2.ns_reviewed_changes_v1_2)]
    public class ReviewedChanges_v1_2 : BaseChange_v1_2
    {
        #region QualeNixDocChanges implementation
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Review;
        }
        #endregion QualeNixDocChanges implementation
    }


    /// <summary>
    /// Last in the candidate list of BaseChange_v1_2.Deserialize, so a parse failure here is the
    /// one rethrown when no class matches.
    /// </summary>
    [XmlRoot("changes", Namespace = BaseChange_v1_2.ns_uncredited_changes_v1_2)]
    public class UncreditChanges_v1_2 : BaseChange_v1_2
    {
        #region QualeNixDocChanges implementation
        protected override QualeNixDocChangeKind GetOperation()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
        #endregion QualeNixDocChanges implementation
    }
}
