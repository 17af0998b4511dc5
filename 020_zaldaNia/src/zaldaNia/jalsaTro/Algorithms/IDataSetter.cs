/*
 * Declares write access that stores an object, int, double or bool value against a data holder.
 */
namespace zaldaNia.jalsaTro.Algorithms{
	public interface IDataSetter{
		void Set(object dataHolder,object value);
		void SetInt(object dataHolder,int value);
		void SetDouble(object dataHolder,double value);
		void SetBool(object dataHolder,bool value);
	}

}
