// Stand-in for the host program: its log, its operations and its licence check, which refuses
// every module because no licence server is here.
using System;
using System.IO;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace Stubs
{
    public sealed class FrontHost : ILog, IOperations, ITerminal, IRestaurant
    {
        private readonly TextWriter _output;
        private readonly Guid _agentId = Guid.NewGuid();
        private readonly Guid _terminalId = Guid.NewGuid();
        private readonly string _terminalName;
        private readonly string _restaurantName;
        private readonly string _departmentCode;

        public FrontHost(TextWriter output, string terminalName, string restaurantName, string departmentCode)
        {
            _output = output;
            _terminalName = terminalName;
            _restaurantName = restaurantName;
            _departmentCode = departmentCode;
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        Guid ITerminal.Id => _terminalId;

        string ITerminal.Name => _terminalName;

        string IRestaurant.Name => _restaurantName;

        string IRestaurant.DepartmentCode => _departmentCode;

        public void Load(Type pluginType)
        {
            int moduleId = pluginType.GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            Error($"{pluginType} not loaded: no licence for module {moduleId}.");
        }

        public void Info(string message)
        {
            _output.WriteLine("INFO  " + message);
        }

        public void Warn(string message)
        {
            _output.WriteLine("WARN  " + message);
        }

        public void Error(string message)
        {
            _output.WriteLine("ERROR " + message);
        }

        public void Error(string message, Exception exception)
        {
            Error(message + " " + exception);
        }

        public Guid GetHostAgentId()
        {
            return _agentId;
        }

        public ITerminal GetHostTerminal()
        {
            return this;
        }

        public IRestaurant GetHostRestaurant()
        {
            return this;
        }
    }
}
