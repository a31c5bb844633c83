/*
 * Turns any exception into a JDException. One that already is a JDException comes back unchanged,
 * its trigger and message ignored; any other becomes the inner exception of a new one.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;

    public static class ExceptionExtension
    {
        public static JDException RaiseToJDException(this Exception exception, JDException.TriggerType defaultTriggerType = JDException.TriggerType.Default, string message="")
        {
            JDException exception2 = exception as JDException;
            if (exception2 == null)
            {
                exception2 = new JDException(defaultTriggerType,message,exception);
            }
            return exception2;
        }
    }
}
