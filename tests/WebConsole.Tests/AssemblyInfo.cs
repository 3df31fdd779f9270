// The tests share the tenants file and the client settings path of the gateway.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
