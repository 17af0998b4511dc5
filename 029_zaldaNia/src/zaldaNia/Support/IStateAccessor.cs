namespace zaldaNia.Support{public interface IStateAccessor{object GetState(object subject);void SetState(object subject,object state);bool AreStatesEqual(object state1,object state2);}}
