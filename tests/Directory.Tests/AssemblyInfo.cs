// The tests share the tenants file, the directory and the client settings path.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
