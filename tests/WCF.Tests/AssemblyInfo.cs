// The client settings folder is process-wide, so the tests that publish services run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
