using Xunit;

// The engine keeps its state in statics (FP.world, GameData, the running game): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
