// The personnel model (SprParser, User, Level, Timezone, Department, ...) is built once here
// and keeps its internal access: the assemblies of the drivers that use it, and the tests, see
// it by name. Parts that keep a model of their own under the same names are not listed.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("abc_2_run.abc_2_run")]                                      // 001
[assembly: InternalsVisibleTo("evrito.run")]                                               // 004
[assembly: InternalsVisibleTo("QuadeDor")]                                                 // 007 015 051
[assembly: InternalsVisibleTo("QuadeDor.bsveins_run")]                                    // 007
[assembly: InternalsVisibleTo("QuadeDor.RalsalioLite_run")]                              // 015
[assembly: InternalsVisibleTo("QuadeDor.run")]                                             // 010
[assembly: InternalsVisibleTo("QuadeDor.melnonex_run")]                                    // 010
[assembly: InternalsVisibleTo("Valnotra.ValnotraRun")]                                     // 014
[assembly: InternalsVisibleTo("Satel2Run.Satel2Run")]                                      // 021
[assembly: InternalsVisibleTo("QuadeDor.DeviceProtocol")]                                  // 027
[assembly: InternalsVisibleTo("RalroFen.run")]                                             // 036
[assembly: InternalsVisibleTo("CSharpRunUtils.AssociationStorage")]                        // 038
[assembly: InternalsVisibleTo("QuadeDor.fentador_run")]                                    // 046
[assembly: InternalsVisibleTo("QuadeDor.veldedor_run")]                                    // 048
[assembly: InternalsVisibleTo("CyrovexEw2.CyrovexEw2Run.Objects")]                         // 056
[assembly: InternalsVisibleTo("QuadeDor.paradox_run")]                                     // 058
[assembly: InternalsVisibleTo("QuadeDor.welvenia_run")]                                    // 062
[assembly: InternalsVisibleTo("safekey.run")]                             // 064
[assembly: InternalsVisibleTo("QuadeDor.suprema_run")]                                    // 069
[assembly: InternalsVisibleTo("DRAREREX.QuadeDor.run")]                                    // 074
[assembly: InternalsVisibleTo("WinPak.WinPakRun.Objects")]                                 // 083
[assembly: InternalsVisibleTo("zk.run")]                                                   // 084
[assembly: InternalsVisibleTo("QuadeDor.veldedor_run")]                                    // 048
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("Lorroto.lorroto")]                                          // 047
[assembly: InternalsVisibleTo("MelsaNia.MelsaNiaRun")]                                   // 018
[assembly: InternalsVisibleTo("QuadeDor.lenelog_run")]                                    // 051
[assembly: InternalsVisibleTo("QuadeDor.webapi_run")]                                      // 079
