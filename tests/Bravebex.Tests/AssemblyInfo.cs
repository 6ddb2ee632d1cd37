using Xunit;

// The tests share one display, whose windows some of them look for, and one profile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
