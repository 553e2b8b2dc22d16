// Namespaces that the driver's files import and no part declares; nothing of them is used.
namespace DRAREREX.Log { }
namespace DRAREREX.Module.ModulesManager { }
namespace DRAREREX.Module.DataBaseManager { }
namespace QuadeDor.suprema_run.Codes { }
namespace QuadeDor.suprema_run.Helpers { }
namespace QuadeDor.suprema_run.SDK.Base.Exceptions { }
namespace QuadeDor.suprema_run.SDK.BioStar1.Exceptions { }
