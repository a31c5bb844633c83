using System.Reflection;
using System.Threading;

// The engine stand-in has one frame loop and one object tree per process, as the engine has: the tests' work in this
// process takes turns (one test at a time holds the turn), while a player that a test runs as a process of its own
// runs side by side with the others (StartTests.RunIn gives the turn up while its player runs).
[assembly: Xunit.CollectionBehavior(MaxParallelThreads = 16)]
[assembly: InProcessTurn]

[System.AttributeUsage(System.AttributeTargets.Assembly)]
public sealed class InProcessTurnAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
    internal static readonly SemaphoreSlim Turn = new(1, 1);

    public override void Before(MethodInfo methodUnderTest) => Turn.Wait();

    public override void After(MethodInfo methodUnderTest) => Turn.Release();
}
