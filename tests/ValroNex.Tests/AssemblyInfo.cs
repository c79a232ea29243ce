// Every test drives the one headless player loop, so no two run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
