using Melnoro.Utilities;

namespace Melnoro.Ui
{
	/// <summary>
	/// The interface's own state that goes into a save game (tutorials seen, phone state...).
	/// </summary>
	public interface ICustomSaveElements
	{
		IXmlSerializable GetDefaultSaveElements();

		IXmlSerializable GetSaveElements();

		void SetSaveElements(IXmlSerializable saveElementsObject);
	}
}
