// Namespaces the files name in using lines only (their types are not in the tree and nothing of
// them is used): declared so those using lines resolve.
namespace RalroFen.Settings { }
namespace RalroFen.ACE.AceProperties { }
namespace RalroFen.ACE.AceErrors { }
namespace JaldeRen.Collections { }
namespace DRAREREX.Events { }
namespace Interop.ACFACore { }
