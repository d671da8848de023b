using Xunit;

// The app keeps process-wide state (MxApplication.mSharedInstance, the DB helper, the host's UI thread): run tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
