/*
 * xunit tests for the translator: Write turns a Person into XML, and the facts check type lookup,
 * writing attributes with and without a Translate handler, and reading them back.
 */
using tsObjectXmlTranslator;
using Xunit;

public class Person
{
	public string Name { get; set; } = "";
	public int Age { get; set; }
	public string Note { get; set; } = "";
}

public class TranslatorTests
{
	/// <summary>
	/// the assembly holding Person, passed as the library name for lookup by name.
	/// </summary>
	static string lib = typeof(Person).Assembly.GetName().Name;

	static string Write(Person p, translateComplexObject handler)
	{
		ObjectToXML x = new ObjectToXML();
		// with no handler each value is written as its default text.
		if (handler != null) x.Translate += handler;
		x.StartDocument();
		x.GetWriter().WriteStartElement("Person");
		x.GetProperties(lib, "Person", p);
		x.GetWriter().WriteEndElement();
		x.EndDocument();
		return x.GetXML();
	}

	[Fact]
	public void FindTypeOpensTheLibrary()
	{
		Assert.Equal(typeof(Person), TypeFinder.FindType(lib, "Person"));
		// an unknown type name gives null.
		Assert.Null(TypeFinder.FindType(lib, "Missing"));
	}

	[Fact]
	public void ObjectToXMLWritesAttributes()
	{
		//null values are left out
		Assert.EndsWith("<Person Name=\"Ann\" Age=\"30\" />", Write(new Person { Name = "Ann", Age = 30, Note = null }, null));

		//the handler drops ints and gives its own text for the rest
		string xml = Write(new Person { Name = "Ann", Age = 30, Note = "n" }, (object v, ref string a) =>
		{
			a = "x" + v;
			// for Age=30 this returns false, so Age is dropped; Name returns true with a set to
			// "xAnn".
			return !(v is int);
		});
		Assert.EndsWith("<Person Name=\"xAnn\" Note=\"xn\" />", xml);
	}

	[Fact]
	public void PopulateObjectReadsAttributes()
	{
		string xml = "<Person Name=\"Bob\" Age=\"41\" />";
		// Note is not in the XML, so its value must survive.
		Person p = new Person { Note = "keep" };
		new XMLToObject().PopulateObject(lib, "Person", xml, p);
		Assert.Equal("Bob", p.Name);
		Assert.Equal("keep", p.Note);
		Assert.Equal(41, p.Age);

		//the handler takes age over
		XMLToObject x = new XMLToObject();
		x.SetProperty += (o, name, v) =>
		{
			// other names fall back to the reader, so Name still becomes Bob.
			if (name != "Age") return false;
			((Person)o).Age = -int.Parse(v);
			return true;
		};
		p = new Person();
		x.PopulateObject(lib, "Person", xml, p);
		Assert.Equal(-41, p.Age);
		Assert.Equal("Bob", p.Name);
	}
}
