// The engine stand-in has one frame loop and one object tree per process, as the engine has: the tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
