/*
 * writes a Book as XML with ObjectToXML, prints it, then reads the same text back into a new Book
 * with XMLToObject, where a SetProperty handler fills Pages itself.
 */
using System;
using tsObjectXmlTranslator;

public class Book
{
	public string Title { get; set; } = "";
	public string Author { get; set; } = "";
	public int Pages { get; set; }
}

public class Program
{
	public static void Main()
	{
		//write a book out as xml
		ObjectToXML writer = new ObjectToXML();
		writer.StartDocument();
		writer.GetWriter().WriteStartElement("Book");
		// each property becomes an attribute of the open Book element, e.g. Title="Dune" and
		// Pages="412".
		writer.GetProperties("example", "Book", new Book { Title = "Dune", Author = "Herbert", Pages = 412 });
		writer.GetWriter().WriteEndElement();
		writer.EndDocument();
		string xml = writer.GetXML();
		Console.WriteLine(xml);

		//read it back, the handler sets the pages
		XMLToObject reader = new XMLToObject();
		// returning true means the handler set the value; false leaves the name to the reader.
		reader.SetProperty += (o, name, value) =>
		{
			if (name != "Pages") return false;
			((Book)o).Pages = int.Parse(value);
			return true;
		};
		Book book = new Book();
		reader.PopulateObject("example", "Book", xml, book);
		Console.WriteLine(book.Title + " by " + book.Author + ", " + book.Pages + " pages");
	}
}
