/*
 * Holds yes/no flags and text details about a SQL Server instance as plain settable properties.
 * The constructor calls Reset, so the flags start false and the strings that Reset names start
 * empty rather than null.
 */
namespace Rennovio.Cams.Core {
  public class InstanceSettings {
    public bool SqlInstalled {
      get; set;
    }

    public bool SqlRunning {
      get; set;
    }

    public bool NamedPipes {
      get; set;
    }

    public bool Tcp {
      get; set;
    }

    public string ProductLevel {
      get; set;
    }

    public string ComputerNamePhysicalNetBIOS {
      get; set;
    }

    public string EngineEdition {
      get; set;
    }

    public string Platform {
      get; set;
    }

    public string ServerType {
      get; set;
    }

    public string VersionString {
      get; set;
    }

    public string ErrorLogPath {
      get; set;
    }

    public InstanceSettings() {
      Reset();
    }

    /// <summary>
    /// Sets the four flags to false and the strings it lists to string.Empty, so those strings can
    /// be tested for emptiness without a null check.
    /// </summary>
    public void Reset() {
      SqlInstalled = false;
      SqlRunning = false;
      NamedPipes = false;
      Tcp = false;
      ProductLevel = string.Empty;
      ComputerNamePhysicalNetBIOS = string.Empty;
      EngineEdition = string.Empty;
      Platform = string.Empty;
      VersionString = string.Empty;
      ErrorLogPath = string.Empty;
    }
  }
}
