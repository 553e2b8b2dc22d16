using System;

namespace unifiedcr.module.drivers.exceptions;

/// <summary>
/// Base exception for driver-related errors.
/// </summary>
public class DriverException : Exception
{
    public DriverException(string message) : base(message)
    {
    }

    public DriverException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

/// <summary>
/// Exception thrown when a required driver is not found.
/// </summary>
public class DriverNotFoundException : DriverException
{
    /// <summary>
    /// Gets the name of the driver that was not found.
    /// </summary>
    public string DriverName { get; }

    /// <summary>
    /// Use this overload when the names of the available drivers are not known; the message then
    /// points to dependency injection registration.
    /// </summary>
    public DriverNotFoundException(string driverName)
        : base($"Driver '{driverName}' not found. Available drivers must be registered in the dependency injection container.")
    {
        DriverName = driverName;
    }

    /// <summary>
    /// availableDrivers is written into the message exactly as passed, so the caller formats the
    /// list.
    /// </summary>
    public DriverNotFoundException(string driverName, string availableDrivers)
        : base($"Driver '{driverName}' not found. Available drivers: {availableDrivers}")
    {
        DriverName = driverName;
    }
}

/// <summary>
/// Exception thrown when a reader factory cannot create a connection.
/// </summary>
public class ReaderFactoryException : DriverException
{
    public ReaderFactoryException(string message) : base(message)
    {
    }

    public ReaderFactoryException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

/// <summary>
/// Exception thrown when Smart Card Resource Manager is not running.
/// </summary>
public class SmartCardServiceNotRunningException : DriverException
{
    public SmartCardServiceNotRunningException()
        : base("Smart Card Resource Manager is not running. Please ensure the Smart Card service is started.")
    {
    }

    public SmartCardServiceNotRunningException(Exception innerException)
        : base("Smart Card Resource Manager is not running. Please ensure the Smart Card service is started.", innerException)
    {
    }
}

/// <summary>
/// Exception thrown when serial port connection fails.
/// </summary>
public class SerialPortConnectionException : DriverException
{
    /// <summary>
    /// The port name is kept apart from the message so handlers can read it without parsing text.
    /// </summary>
    public string PortName { get; }

    public SerialPortConnectionException(string portName, string message)
        : base(message)
    {
        PortName = portName;
    }

    public SerialPortConnectionException(string portName, string message, Exception innerException)
        : base(message, innerException)
    {
        PortName = portName;
    }
}
