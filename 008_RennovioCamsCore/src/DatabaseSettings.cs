/*
 * Holds a database name, multi-user flag and schema version; the second constructor sets only
 * Name.
 */
namespace Rennovio.Cams.Core {
  public class DatabaseSettings {
    public string Name {
      get; set;
    }

    public bool IsMultiUser {
      get; set;
    }

    public int SchemaVersion {
      get; set;
    }

    public DatabaseSettings() {
    }

    public DatabaseSettings(string name) {
      Name = name;
    }
  }
}
