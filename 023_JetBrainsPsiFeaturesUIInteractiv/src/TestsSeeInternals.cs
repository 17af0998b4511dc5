using System.Runtime.CompilerServices;

// The tests make the errors view's tree and the part's components as the IDE does.
[assembly: InternalsVisibleTo("023_JetBrainsPsiFeaturesUIInteractiv.Tests")]
