using Xunit;

// The tests share the application's settings and create forms, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
