/*
 * Builds a container by loading three assemblies by name and mapping each exported type that
 * implements an interface to its first interface, all with transient lifestyle. Registration runs
 * events, then persistence, then controls, so later scans win on a shared interface.
 */
using System;
using System.Linq;
using System.Reflection;
using SimpleInjector;


namespace DesktopOrganizer2.Infrastructure
{
    public class SetupIoc
    {
        public Container Register()
        {
            var resolver = new Container();

            // Lets a later registration replace an earlier one for the same interface instead of
            // throwing, so the last implementation registered wins.
            resolver.Options.AllowOverridingRegistrations = true;

            var eventsInterfaces = Assembly.Load("Desktop.Tech.DDD.Events").GetExportedTypes()
                .Where(type => type.GetInterfaces().Any())
                .Where(type => type.IsClass)
                .Select(type => new { Service = type.GetInterfaces().First(), Implementation = type });

            // Types whose namespace is exactly SQLite are skipped.
            var domainInterfaces = Assembly.Load("Desktop.Tech.Persistence").GetExportedTypes()
                .Where(type => type.Namespace != "SQLite")
                .Where(type => type.GetInterfaces().Any())
                .Select(type => new { Service = type.GetInterfaces().First(), Implementation = type });

            // Only types whose namespace starts with DesktopOrganizer2.Injectable are taken from
            // the controls assembly.
            var controlInterfaces = Assembly.Load("Desktop.Tech.Controls").GetExportedTypes()
                .Where(type => type.Namespace.StartsWith("DesktopOrganizer2.Injectable"))
                .Where(type => type.GetInterfaces().Any())
                .Select(type => new { Service = type.GetInterfaces().First(), Implementation = type });
            foreach (var reg in eventsInterfaces)
            {
                resolver.Register(reg.Service, reg.Implementation, Lifestyle.Transient);
            }
            foreach (var reg in domainInterfaces)
            {
                resolver.Register(reg.Service, reg.Implementation, Lifestyle.Transient);
            }
            foreach (var reg in controlInterfaces)
            {
                resolver.Register(reg.Service, reg.Implementation, Lifestyle.Transient);
            }
            return resolver;
        }

    }
}
