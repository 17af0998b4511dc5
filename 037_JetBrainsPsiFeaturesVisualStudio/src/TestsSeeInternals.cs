using System.Runtime.CompilerServices;

// The tests check the part's internal rules (the pureness of members, the predictive button's states).
[assembly: InternalsVisibleTo("037_JetBrainsPsiFeaturesVisualStudio.Tests")]
