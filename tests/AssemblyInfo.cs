using Xunit;

// The engine stand-in is one static host: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
