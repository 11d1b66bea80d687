// Stand-in for the host program's plugin API, with only the members the plugin uses.
using System;

namespace Resto.Front.Api
{
    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperations Operations { get; set; }
    }

    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }

    public interface IOperations
    {
        Guid GetHostAgentId();

        ITerminal GetHostTerminal();

        IRestaurant GetHostRestaurant();
    }

    public interface ITerminal
    {
        Guid Id { get; }

        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }

        string DepartmentCode { get; }
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
