 namespace zaldaNia.Support{public delegate void TransitionCallback(hqnhhqesdh t);}
