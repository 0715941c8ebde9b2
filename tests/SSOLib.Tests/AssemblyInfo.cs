using Xunit;

// The library keeps its state in statics (keys, SP list, HttpContext.Current) and the tests share one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
