using System.Runtime.Serialization;

namespace LordaLia.UzDocuments
{
    /// <summary>The hub's data contract of the signer of a document (PCM_SavePermissionSigned, UzDoc_WL_SaveSigned, UzDoc_RA_SaveSigned, CFD_SaveSigned).</summary>
    [DataContract]
    public class SignerInfo
    {
    }

    /// <summary>The hub's data contract of a payer code (PCM_GetPayerCodeList).</summary>
    [DataContract]
    public class ProviderInfo
    {
    }

    /// <summary>The hub's data contract of a recipient found by its EDRPOU code (PCM_GetRecipientInfo).</summary>
    [DataContract]
    public class RecipientInfo
    {
    }

    /// <summary>The hub's data contract of a cover document of an UZ document (UzDoc_AddCoverDoc, UzDoc_DelCoverDoc, UzDoc_SaveCoverDocSigned).</summary>
    [DataContract]
    public class UzDoc_CoverDocInfo
    {
    }

    /// <summary>The hub's data contract of the id given to an added cover document (UzDoc_AddCoverDoc).</summary>
    [DataContract]
    public class UzDoc_CoverDoc_RetID
    {
    }

    /// <summary>The hub's data contract of an addressee (RA_GetAddresseeList).</summary>
    [DataContract]
    public class UzDoc_Manager
    {
    }

    /// <summary>The hub's data contract of the header of a permission (PCM_Get*PermissionsChanges, PCM_SavePermissionCancel).</summary>
    [DataContract]
    public class PCM_PermissionHeader
    {
    }

    /// <summary>The hub's data contract of a permission (PCM_GetPermission, PCM_SavePermission).</summary>
    [DataContract]
    public class PCM_Permission
    {
    }

    /// <summary>The hub's data contract of a rolling stock owner of the permissions' NSI (PCM_GetNsiRSOwner).</summary>
    [DataContract]
    public class PCM_RollingStockOwner
    {
    }

    /// <summary>The hub's data contract of a track of the permissions' NSI (PCM_GetNsiTrack).</summary>
    [DataContract]
    public class PCM_Track
    {
    }

    /// <summary>The hub's data contract of an auction (PCM_GetAuctionList).</summary>
    [DataContract]
    public class PCM_Auction
    {
    }

    /// <summary>The hub's data contract of the services of the permissions (PCM_GetServices).</summary>
    [DataContract]
    public class PCM_Services
    {
    }

    /// <summary>The hub's data contract of a kind of rolling stock (WL_GetKRSList).</summary>
    [DataContract]
    public class WL_RollingStock
    {
    }

    /// <summary>The hub's data contract of a country (WL_GetCountryWL3List).</summary>
    [DataContract]
    public class WL_CountryInfo
    {
    }

    /// <summary>The hub's data contract of a rolling stock owner (WL_GetRSOwnerWL3List).</summary>
    [DataContract]
    public class WL_OwnerInfo
    {
    }

    /// <summary>The hub's data contract of the header of a register entry (WL_GetChanges).</summary>
    [DataContract]
    public class WL_Header
    {
    }

    /// <summary>The hub's data contract of a WL document (UzDoc_WL_*).</summary>
    [DataContract]
    public class eWLCFDInfo
    {
    }

    /// <summary>The hub's data contract of the header of a readdressing (RA_GetChanges).</summary>
    [DataContract]
    public class RA_Header
    {
    }

    /// <summary>The hub's data contract of a shipping document to readdress (RA_GetShippingDoc).</summary>
    [DataContract]
    public class RA_Header_Doc
    {
    }

    /// <summary>The hub's data contract of a readdressing document (UzDoc_RA_*).</summary>
    [DataContract]
    public class eRACFDInfo
    {
    }

    /// <summary>The hub's data contract of the header of an arrival notice (AN_GetChanges).</summary>
    [DataContract]
    public class AN_Header
    {
    }

    /// <summary>The hub's data contract of a load of the NSI (EO_GetNsiLoads).</summary>
    [DataContract]
    public class EO_NsiLoadInfo
    {
    }

    /// <summary>The hub's data contract of the header of an act (CFD_GetActChanges, CFD_SaveSigned, CFD_DelClientSignature).</summary>
    [DataContract]
    public class CFD_ActHeader
    {
    }
}
