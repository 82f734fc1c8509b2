// The library keeps static state (status bar listeners, the wait cursor, the backup folder):
// tests run one at a time.
[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]
