/*
 * Routes domain events to two kinds of handler. Init scans one event assembly by reflection and
 * builds a per-event-type table of delegates registered at run time, plus a list of types that
 * implement IHandler<>. Raise calls the matching delegates synchronously on the caller's thread.
 * It then resolves the matching handler types through the IoC resolver and calls them on a
 * background task. Register ties each delegate to a Guid owner, and AnnounceDeath drops that
 * owner's delegates across all event types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DesktopOrganizer2.Attributes;
using DesktopOrganizer2.DDD.Interfaces;

using log4net;

namespace DesktopOrganizer2.DDD {
	public static class Domain {

		private static readonly ILog logger = LogManager.GetLogger(typeof(Domain).FullName);

		/// <summary>
		/// Maps each event type to (owner id, handler) pairs; each Delegate is stored as an
		/// Action&lt;T&gt; for its key T and cast back to that in Raise.
		/// </summary>
		private static Dictionary<Type, List<KeyValuePair<Guid, Delegate>>> _dynamicHandlers = new Dictionary<Type, List<KeyValuePair<Guid, Delegate>>>();
		private static List<Type> _staticHandlers = new List<Type>();

		#region Public Static Methods

		public static void Init() {

			// Replaces the whole table, so registrations made before Init are lost.
			_dynamicHandlers = Assembly.Load("Desktop.Tech.DDD.Events").GetTypes().Where(x => typeof(IDomainEvent).IsAssignableFrom(x) && !x.IsInterface).ToList().ToDictionary(x => x, x => new List<KeyValuePair<Guid, Delegate>>());

			_staticHandlers = Assembly.Load("Desktop.Tech.DDD.Events").GetTypes().Where(x => x.GetInterfaces().Any(y => y.IsGenericType && y.GetGenericTypeDefinition() == typeof(IHandler<>))).ToList();
		}

		public static void AnnounceDeath(Guid id) {

			// Guid.Empty is ignored here, so delegates registered under it stay until
			// ResetHandlers.
			if (id == Guid.Empty) {

				return;
			}

			logger.Debug($"Announcing death of {id}");

			foreach (KeyValuePair<Type, List<KeyValuePair<Guid, Delegate>>> handler in _dynamicHandlers) {

				// ToArray snapshots the matches so removing from the list inside the loop does not
				// throw.
				foreach (var item in handler.Value.Where(x => x.Key == id).ToArray()) {

					handler.Value.Remove(item);
				}
			}
		}

		public static void Register<T>(Guid id, Action<T> eventHandler) where T : IDomainEvent {

			if (!_dynamicHandlers.ContainsKey(typeof(T))) {

				_dynamicHandlers[typeof(T)] = new List<KeyValuePair<Guid, Delegate>>();
			}

			_dynamicHandlers[typeof(T)].Add(new KeyValuePair<Guid, Delegate>(id, eventHandler));
		}

		/// <summary>
		/// Drops every owner's delegates for T, and adds the key if T had none.
		/// </summary>
		public static void ResetHandlers<T>() {

			_dynamicHandlers[typeof(T)] = new List<KeyValuePair<Guid, Delegate>>();
		}

		public static void Raise<T>(T domainEvent) where T : IDomainEvent {

			// Events marked Windows10 are skipped entirely when the OS version is 6.x with a minor
			// below 2, for example 6.1; 10.0 passes.
			if (domainEvent.GetType().GetCustomAttributes().Contains(new Windows10Attribute()) && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor < 2) {
				return;
			}

			if (domainEvent.GetType().GetCustomAttributes().Contains(new DumpDDDRegistrationsToLogAttribute())) {
				DumpRegistrationsToLog();
			}

			if (_dynamicHandlers.ContainsKey(typeof(T))) {

				// ToList copies the list, so a handler that registers or announces a death during
				// dispatch does not break the enumeration.
				foreach (KeyValuePair<Guid, Delegate> handler in _dynamicHandlers[typeof(T)].ToList()) {

					((Action<T>)handler.Value)(domainEvent);
				}
			}

			// The task is not awaited, so Raise returns before these handlers finish and their
			// exceptions never reach the caller.
			Task.Run(() => {

				foreach (Type item in _staticHandlers) {

					// Each matching type is resolved by its own type, so every handler of the event
					// runs once.
					if (typeof(IHandler<T>).IsAssignableFrom(item)) {

						((IHandler<T>)Infrastructure.Ioc.resolver.GetInstance(item)).Handle(domainEvent);
					}
				}
			});
		}

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Logs the static handler names, then each event type with its owner ids and delegate
		/// types, or a marker when the type has no registrations.
		/// </summary>
		private static void DumpRegistrationsToLog() {

			logger.Debug("List of dynamic and static handler type registrations");
			logger.Debug("-------------------------------------------------------------");
			logger.Debug("STATIC\n");
			logger.Debug("-------------------------------------------------------------");
			foreach (Type handler in _staticHandlers) {

				logger.Debug($@"{handler.Name}");
			}

			logger.Debug("-------------------------------------------------------------");
			logger.Debug($"\n");
			logger.Debug("-------------------------------------------------------------");
			logger.Debug("DYNAMIC\n");
			logger.Debug("-------------------------------------------------------------");
			foreach (KeyValuePair<Type, List<KeyValuePair<Guid, Delegate>>> kvp in _dynamicHandlers) {

				logger.Debug($"{kvp.Key.Name}\n");

				if (!kvp.Value.Any()) {

					logger.Debug("* no registrations *");
				}

				foreach (KeyValuePair<Guid, Delegate> subkvp in kvp.Value) {

					logger.Debug($"{subkvp.Key}: {subkvp.Value.GetType().FullName}");
				}
			}

			logger.Debug("-------------------------------------------------------------");
		}

		#endregion
	}
}
