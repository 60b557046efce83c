using DesktopOrganizer2.DDD.Interfaces;

namespace DesktopOrganizer2.DDD {
	public static class DomainEventExtensions {

		/// <summary>
		/// Raises the event through Domain. Generic, because Domain dispatches on the static type
		/// of the event.
		/// </summary>
		public static void Raise<T>(this T domainEvent) where T : IDomainEvent {

			Domain.Raise(domainEvent);
		}
	}
}
