/*
 * Holds one process-wide SimpleInjector container, built lazily through SetupIoc the first time
 * either Register or resolver is used.
 */
using SimpleInjector;

namespace DesktopOrganizer2.Infrastructure
{
    public  class Ioc
    {
        static Container _resolver;
        Ioc() { }

        public static void Register<T>(Lifestyle style)
        {
            if (_resolver == null)
            {
                _resolver = (new SetupIoc().Register());


            }
            // Registers the concrete type T as its own service on that shared container.
            _resolver.Register(typeof(T));
        }
        public static Container resolver
        {
            get
            {
                if (_resolver == null)
                {
                    _resolver = (new SetupIoc().Register());


                }
                return _resolver;
            }
        }
    }
}
