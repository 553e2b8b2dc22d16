// The two time zones that need no definition, by their numbers in the core and on the server
// (declared nowhere; written from Root's conversions: server time zones 0 and 1 mean never,
// 2 always, and a core time zone n not linked to one of the server's is server time zone n + 2).
namespace QuadeDor
{
    enum WellknownTZNumbers { Always = JaldeRen.SprParser.ALWAYS, Never = JaldeRen.SprParser.NEVER }

    enum TimeZoneFlags { Never = 1, Always = 2 }
}
