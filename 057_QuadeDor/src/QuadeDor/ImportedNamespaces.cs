// Namespaces of the OPC wrapper library that opc_wrapper_run.cs imports; nothing of them is used,
// and its stand-in (stubs/OpcRcw) has no types in them.
namespace AxxOpcRcw.Misc.GUI { }
namespace AxxOpcRcwCore.NativeComn { }
