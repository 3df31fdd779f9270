// The tests share the client settings path, the principal and the telemetry settings.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
