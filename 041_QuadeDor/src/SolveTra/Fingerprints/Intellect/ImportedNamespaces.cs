// Namespaces that FingerprintIntellectPluginModule.cs (069_QuadeDor, built here by a link) imports
// and no part declares; nothing of them is used.
namespace ValdaTor.Common.Extensions { }
namespace ValdaTor.Intellect.Logger { }
namespace ValdaTor.Utils { }
namespace TalreVan.log4service { }
