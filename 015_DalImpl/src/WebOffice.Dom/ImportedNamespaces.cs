// Namespaces that the files import with `using` and take nothing from; declared empty so that those lines compile.
namespace WebOffice.Errors { }
namespace LordaLia.WebOffice.Dom.Attributes { }
namespace LordaLia.WebOffice.Dom.Mark { }
namespace LordaLia.WebOffice.Dom.Mark.Catalogs { }
namespace LordaLia.WebOffice.Dom.Mark.Documents { }
namespace LordaLia.WebOffice.Dom.Mark.Solutions { }
namespace LordaLia.WebOffice.Dom.MarkTerm { }
namespace LordaLia.WebOffice.Dom.Messaging { }
namespace LordaLia.WebOffice.Dom.Selectors { }
namespace LordaLia.WebOffice.Dom.Smgs { }
namespace LordaLia.WebOffice.Dom.TariffWork { }
