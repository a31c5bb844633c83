/*
 * Debug hook for JDEvent listener additions, with a constant Print flag of false.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;

    internal class JDEventDebug
    {
        public const bool Print = false;

        public static void PrintAddListener(Delegate _action, Delegate listener)
        {
        }
    }
}
