using Xunit;

// The tests set process-wide statics of the program (the core fetcher, MEF's additional projects),
// so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
