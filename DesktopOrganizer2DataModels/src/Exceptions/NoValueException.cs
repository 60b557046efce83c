/*
 * Exception with no message or data, thrown when a value is absent.
 */
using System;

namespace DesktopOrganizer2.DataModels.Exceptions
{
    public class NoValueException : Exception
    {
        public NoValueException()
        {
        }
    }
}
