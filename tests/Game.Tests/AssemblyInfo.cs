// The game keeps its state in statics (DBManager, Gui, GApp), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
