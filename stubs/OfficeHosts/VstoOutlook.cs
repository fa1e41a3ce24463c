// Stand-in for the VSTO runtime's Outlook add-in programming model (Microsoft.Office.Tools.Outlook):
// the factory the runtime hands the add-in, the service provider through which the host offers its
// Application, the add-in base class with its start-up/shut-down sequence and ribbon service, and
// the form region collections the generated Globals part uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Outlook
{
    public interface Factory
    {
        RibbonFactory GetRibbonFactory();
    }

    /// <summary>The factory the runtime hands the add-in.</summary>
    public sealed class RuntimeFactory : Factory
    {
        private readonly RibbonFactory ribbonFactory = new RuntimeRibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        private sealed class RuntimeRibbonFactory : RibbonFactory
        {
        }
    }

    /// <summary>Offers the host's application object to the add-in.</summary>
    public sealed class HostServiceProvider : IServiceProvider
    {
        private readonly object application;

        public HostServiceProvider(object application)
        {
            this.application = application;
        }

        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(application) ? application : null;
        }
    }

    public interface IFormRegion
    {
    }

    public class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// Base of the add-in class. The loader calls RuntimeStartup (Initialize, then
    /// FinishInitialization, whose base raises Startup), RuntimeRequestService for the ribbon and
    /// RuntimeShutdown (raises Shutdown).
    /// </summary>
    public class OutlookAddInBase
    {
        private static readonly Guid RibbonExtensibilityGuid = new Guid("000C0396-0000-0000-C000-000000000046");

        private readonly IServiceProvider serviceProvider;
        private readonly List<IFormRegion> formRegions = new List<IFormRegion>();

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected T GetHostItem<T>(Type type, string cookie)
        {
            return (T)serviceProvider.GetService(type);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual object CreateRibbonExtensibilityObject()
        {
            return null;
        }

        public void RuntimeStartup()
        {
            Initialize();
            FinishInitialization();
        }

        public void RuntimeShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        public object RuntimeRequestService(Guid serviceGuid)
        {
            return serviceGuid == RibbonExtensibilityGuid ? CreateRibbonExtensibilityObject() : null;
        }

        /// <summary>The form regions of this add-in (it registers none with the runtime).</summary>
        public IList<IFormRegion> GetFormRegions()
        {
            return formRegions.AsReadOnly();
        }

        /// <summary>The form regions shown in one explorer or inspector, as the collection type asked for.</summary>
        public IList<IFormRegion> GetFormRegions(object windowOrItem, Type formRegionCollectionType)
        {
            IList<IFormRegion> regions = new List<IFormRegion>();
            return (IList<IFormRegion>)Activator.CreateInstance(formRegionCollectionType, regions);
        }
    }
}
