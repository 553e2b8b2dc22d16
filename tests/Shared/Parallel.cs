using Xunit;

// TreeBase keeps the program's root and SprParser one parser in static fields, as a program
// does: the parts' tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
