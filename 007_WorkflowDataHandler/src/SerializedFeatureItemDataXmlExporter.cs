using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace WorkflowDataHandler
{
	/// <summary>
	/// Class for exporting a complete feature for a device to a xml file.
	/// </summary>
	public class SerializedFeatureItemDataXmlExporter : ISerializedFeatureItemDataExporter {
		#region Private Members
		private XmlDocument _savefile;
		#endregion

		/// <summary>
		/// Exports a serialized feature to a xml file.
		/// </summary>
		/// <param name="serializedFeatureItemDatas">serialized feature items to be exported</param>
		/// <param name="exportFilePath">path to a file</param>
		public void Export(List<FeatureGenerics.ViewModel.SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
		{
			if (!Utility.String.IsValidFilePath(exportFilePath))
				throw new ArgumentException(Strings.PathIsInvalid);

			// A new document is created on every call, so nothing carries over from an earlier
			// export.
			CreateDocument();
			CreateXmlStructure(serializedFeatureItemDatas);
			// This also writes the file; it runs after the structure is built, so the saved
			// document is complete.
			SaveDocument(exportFilePath);
		}

		/// <summary>
		/// Builds the same kind of tree without saving it and returns the children of the root
		/// element.
		/// </summary>
		public XmlNodeList Export(List<FeatureGenerics.ViewModel.SerializedFeatureItemData> serializedFeatureItemDatas)
		{
			//Create the root element and add it to the document
			CreateDocument();
			XmlElement root = _savefile.CreateElement("Root");
			_savefile.AppendChild(root);

			//Create the custom elements..
			foreach (var currentElement in serializedFeatureItemDatas)
			{
				XmlNode name = _savefile.CreateElement(GetXmlValidElementName(currentElement.ItemName));
				root.AppendChild(name);

				foreach (var currentSubElement in currentElement.ItemValues)
				{
					// This overload leaves out sub-items named "Identifier", while the file export
					// keeps them.
					if (currentSubElement.ItemName != "Identifier")
					{
						var data = _savefile.CreateElement(GetXmlValidElementName(currentSubElement.ItemName));
						name.AppendChild(CreateCustomXmlElements(_savefile, data, currentSubElement));
					}
				}
			}

			//Return the created XmlNodelist
			return root.ChildNodes;
		}

		#region Private Members
		/// <summary>
		/// Creates a new Xml file
		/// </summary>
		private void CreateDocument()
		{
			_savefile = new XmlDocument();
		}

		/// <summary>
		/// Creates a xml structure beginning with the root element and the child elements.
		/// </summary>
		/// <param name="data">The serialized data which should be exported into the xml file.</param>
		private void CreateXmlStructure(List<FeatureGenerics.ViewModel.SerializedFeatureItemData> data)
		{
			//Building the root element
			XmlElement root = _savefile.CreateElement("Root");
			_savefile.AppendChild(root);

			//Building the child elements
			foreach (var serializedFeatureItemData in data)
			{
				//Build the root-child element with its name
				var name = _savefile.CreateElement(GetXmlValidElementName(serializedFeatureItemData.ItemName));
				root.AppendChild(name);

				foreach (var serializedSubItemData in serializedFeatureItemData.ItemValues)
				{
					//Build the child-child elements
					var subItemElement = _savefile.CreateElement(GetXmlValidElementName(serializedSubItemData.ItemName));
					name.AppendChild(CreateCustomXmlElements(_savefile, subItemElement, serializedSubItemData));
				}
			}
		}

		/// <summary>
		/// Add a new element with a child element to the exportable XmlDocument
		/// </summary>
		/// <param name="document">The document to be written to the xml file</param>
		/// <param name="nodeToExtend">The node to be extended.</param>
		/// <param name="data">The data which should be added to the node as a child</param>
		/// <returns>The extended nodeToExtend</returns>
		private XmlNode CreateCustomXmlElements(XmlDocument document, XmlNode nodeToExtend, FeatureGenerics.ViewModel.SerializedFeatureItemData data)
		{
			XmlNode node;
			// An item with sub-items becomes a nested element built recursively; an item without
			// sub-items becomes a leaf holding its value. In both cases the new node is appended
			// to nodeToExtend and also returned.
			if (data.ItemValues.Count > 0)
			{
				node = document.CreateElement(GetXmlValidElementName(data.ItemName));
				nodeToExtend.AppendChild(node);

				foreach (var itemValue in data.ItemValues)
				{
					var element = document.CreateElement(GetXmlValidElementName(itemValue.ItemName));
					node.AppendChild(CreateCustomXmlElements(document, element, itemValue));
				}
			}
			else
			{
				node = document.CreateElement(GetXmlValidElementName(data.ItemName));
				// Trailing null characters are cut from the value before it becomes the element
				// text.
				node.InnerText = data.ItemValue.TrimEnd('\0');
				nodeToExtend.AppendChild(node);
			}

			return node;
		}

		/// <summary>
		/// Creates the directory if path not exists and saves the document to the file.
		/// </summary>
		/// <param name="exportFilePath">The export file path.</param>
		private void SaveDocument(string exportFilePath)
		{
			string tempExportFilePath = exportFilePath;
			// Appends ".xml" when the path has no extension, so "out/settings" is saved as
			// "out/settings.xml"; a name with any extension, such as "settings.txt", is kept
			// unchanged.
			if (String.IsNullOrEmpty(Path.GetExtension(tempExportFilePath)))
			{
				tempExportFilePath = tempExportFilePath + ".xml";
			}

			var path = Path.GetDirectoryName(tempExportFilePath);
			if (!String.IsNullOrEmpty(path))
			{
				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);
			}

			_savefile.Save(tempExportFilePath);
		}

		/// <summary>
		/// Gets the xml valid element name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		private string GetXmlValidElementName(string name)
		{
			StringBuilder stringBuilder = new StringBuilder(String.Empty);
			// Dots become underscores and a leading "<" becomes "SubItem", then the words split on
			// spaces are joined, so "fade.time level" turns into "Fade_timeLevel".
			if (name.Contains("."))
				name = name.Replace(".", "_");

			if (name.StartsWith("<"))
				name = "SubItem" + name.Remove(0, 1);

			string[] words = name.Split(' ');
			for (int i = 0; i < words.Length; i++)
			{
				string namePart = words[i];
				// This checks the first character of the whole name, not of each word, so a name
				// starting with a digit keeps every word's case unchanged.
				if (!String.IsNullOrEmpty(name) && 
				    !Char.IsDigit(name[0])) 
					namePart = Utility.String.ToUpperFirstLetter(namePart);

				stringBuilder.Append(namePart);
			}

			return stringBuilder.ToString();
		}
		#endregion
	}
}
