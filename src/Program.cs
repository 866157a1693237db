using System;

using BelTMemcached.ClientLibrary;


namespace ConsoleTest
{
    class Program
    {
        static void Main(string[] args)
        {
            // The instance name selects which configured cache client is used.
            MemcachedClient client = MemcachedClient.GetInstance("MyCache");
            
            // add System.String in Memcached server
            client.Set("myString", "test");


            // add System.Boolean in Memcached server
            client.Set("myBoolean", true);

            // add a string array
            client.Set("myArray", new string[] { "first string", "second string" });

            // add a integer
            client.Set("myInt", 4711);

            // add a DateTime
            client.Set("myData", new DateTime(2012, 5, 31, 14, 24, 20));


            // set a System.String with a key referenced by a hashcode
            client.Set("myString4711", "string by hashcode", 4711u);


            // getting this string back
            String myString = client.Get("myString") as String;


            // getting this boolean value back
            Boolean myBoolean = (Boolean)client.Get("myBoolean");


            // getting this string array back
            String[] myArray = client.Get("myArray") as String[];

            
            // getting this integer value back
            int myInt = (int)client.Get("myInt");

            // getting this integer and DateTime value back
            object[] values = client.Get(new string[] { "myInt", "myData" });

            // getting sting with a specific hashcode
            String myString4711 = client.Get("myString4711", 4711u) as String;


            // output of all data
            Console.WriteLine(myString);
            // The unboxing cast on Get throws if "myBoolean" is absent, unlike the "as" casts used
            // for strings.
            Console.WriteLine(myBoolean);
            // Indexing assumes the array came back with at least two elements; a missing entry
            // gives null here.
            Console.WriteLine(myArray[0]+"|"+myArray[1]);
            Console.WriteLine(myInt.ToString());
            // Indexes follow the key order passed to the batch Get, so values[0] is "myInt" and
            // values[1] is "myData"; reordering the keys needs these casts swapped.
            Console.WriteLine(((int)values[0]).ToString());
            Console.WriteLine(((DateTime)values[1]).ToString());
            Console.WriteLine(myString4711);


            Console.WriteLine(myString);

            // show status information of all servers
            Console.WriteLine(client.GetStatusInfo());


            // Waits for a key so the console window stays open to show the output.
            Console.ReadKey();
        }
    }
}
