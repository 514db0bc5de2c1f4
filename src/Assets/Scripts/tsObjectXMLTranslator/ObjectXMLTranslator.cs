using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Xml;

using Sage.Configuration; 

namespace tsObjectXmlTranslator
{
	public delegate bool translateComplexObject(object needsreading, ref string attributeData);
	public delegate bool ObjectWriter(object baseobject, string property, string propertyValue);

	public class TypeFinder
	{
		//this common routine opens a library and locates a type
		public TypeFinder()
		{}
		
		public static Type FindType(string assemblyName, string name)
		{
			Type myType = null;
	
			string fn =  Paths.AssemblyFullPath(assemblyName);

			Assembly assembly = Assembly.LoadFrom(fn);

			Module[] modules = assembly.GetModules();
			if (modules == null) {return null;}

			//get the file and all its types
			foreach (Module m in modules)
			{
				Type[] mt = m.GetTypes();
				if (mt != null)
				{
					foreach (Type t in mt)
					{
						//loop until we find the name we are looking for
						if (t.Name == name)
						{
							// Break leaves only this module's loop, so a later module with a
							// same-named type replaces the match. Matching is by simple name,
							// ignoring namespace.
							myType = t;
							
							//bomb out
							break;
						}
					}
				}
			}

			//hand it back to the caller
			return myType;
		}
	}


	public class XMLToObject
	{
		//local variables and objects
		protected XmlDocument m_Reader;
		public event ObjectWriter SetProperty;

		//default constructor
		public XMLToObject()
		{
			//set up a new xml reader
			m_Reader = new XmlDocument();
			// With no resolver, external DTDs and entities in the loaded XML are never fetched.
			m_Reader.XmlResolver = null;
		}
	
		/// <summary>
		/// If the type is not found, mType is null and this throws, since that call is outside any
		/// catch.
		/// </summary>
		public void PopulateObject(string library, string objectName, string xml, object walkthis)
		{	
			m_Reader.LoadXml(xml);
		
			if (m_Reader.DocumentElement != null)
			{
				//find the right class
				Type mType = TypeFinder.FindType(library, objectName);

				//go and read the properties out now
				PropertyInfo[] pi = mType.GetProperties();

				//no props
				if (pi == null)  {return;}

				//each prop will need to be read from the xml attribute
				//and then we invoke the set property again
				foreach (PropertyInfo i in pi)
				{
					try 
					{
						object xpropval=null;
						XmlNode xselect = m_Reader.DocumentElement.Attributes.GetNamedItem(i.Name);
		
						//see if we can get the property from the sub object,
						//perhaps it needs a walk
						try {
							// If the getter throws or returns null, xpropval stays null and the
							// property is never set from the XML.
							xpropval = walkthis.GetType().InvokeMember(i.Name, BindingFlags.GetProperty, null, walkthis, null);
						}
						catch  {}

						//see if we should let the caller override the setting of this property
						bool wasset=false;
						if (SetProperty != null)
						{
							//pass the sub property back to the caller for it to handle
							wasset = SetProperty(walkthis, i.Name, xselect==null?"":xselect.Value);
						
						}

						//let the local handle it instead, if it has a value and is set
						if (!wasset && xpropval != null && i.CanWrite && xselect !=null)
						{
							// ChangeType uses the current culture and fails for non-convertible
							// types. The outer catch then skips only this property.
							walkthis.GetType().InvokeMember(i.Name, BindingFlags.SetProperty, null, walkthis, new object[] {Convert.ChangeType(xselect.Value, i.PropertyType)});
						}
					}
					catch  {
					}
				}
			}
		}
	}

	public class ObjectToXML
	{
	
		//local variables
		protected System.IO.MemoryStream m_Stream;
		protected System.Xml.XmlTextWriter m_Writer;
		public event translateComplexObject Translate;

		//default constructor
		public ObjectToXML()
		{
			//build a memory stream and writer object
			m_Stream = new MemoryStream();
			
			//results are always utf8
			m_Writer = new XmlTextWriter(m_Stream, System.Text.Encoding.UTF8);

		}

		public XmlTextWriter GetWriter()
		{
			//return so the logic can be defined from the outside
			return m_Writer;
		}
	
		public void StartDocument()
		{
			//build a new xml stream
			m_Writer.WriteStartDocument();
		}
		
		public void EndDocument()
		{		
			//close the document
			m_Writer.WriteEndDocument();
		}

		public string GetXML()
		{
			//get the data from the memory stream...flush it first
			m_Writer.Flush();

			//jump to the start of the memory stream
			m_Writer.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

			//read the data back, the xml is now a string
			StreamReader sr = new StreamReader(m_Writer.BaseStream);
			return sr.ReadToEnd();
		}

		
		public void GetProperties(string library, string objectName, object walkthis)
		{
			
			//locate the type being read
			Type mType = TypeFinder.FindType(library, objectName);
			
			//get all the properties
			PropertyInfo[] pi = mType.GetProperties();

			//if no properties then ignore...this should never happen
			if (pi == null)  {return;}

			//loop all found properties and write them
			foreach (PropertyInfo i in pi)
			{
				//only build if the property is readable
				if (i.CanRead)
				{ 
					// Any failure, including a null xval reaching ToString, drops just this
					// attribute.
					try 
					{
						object xval = walkthis.GetType().InvokeMember(i.Name, BindingFlags.GetProperty, null, walkthis, null);
						string retAtt = "";
						
						//give this object a chance to override the setting of the attribute
						bool retVal=true;
						if (Translate != null)
						{
							//read the stutus value to see if it needs writing
							retVal = Translate(xval, ref retAtt);
						}

						// A false from the handler omits the attribute. An empty retAtt falls back
						// to ToString.
						if (retVal)
						{
							//see if the caller passed back overridding data, if not use default
							if (retAtt != "")
							{
								// An element must already be open on the writer, through
								// GetWriter, before attributes can be written.
								m_Writer.WriteAttributeString(i.Name, retAtt);

							}
							else {
								
								m_Writer.WriteAttributeString(i.Name, xval.ToString());
							}
						}

					}
					catch  {
					}
				}
			}
		}
	}
}
