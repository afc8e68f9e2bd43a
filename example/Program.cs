using System;
using System.Linq;
using System.Reflection;
using QBBizObjects.DataAccess;

namespace QBBizObjects.Example
{
    // Does the host's part: creates a class of QBBizObjects.DataAccess and calls one of its
    // methods by name with string arguments, as the page's script does, then prints the result.
    static class Program
    {
        static int Main(String[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example <Class> <method> [arguments...]");
                return 2;
            }

            Type type = typeof(CompanyFileInfoReader).Assembly.GetType("QBBizObjects.DataAccess." + args[0], true);
            Object result = type.InvokeMember(args[1], BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance,
                null, Activator.CreateInstance(type), args.Skip(2).ToArray<Object>());
            Console.WriteLine(result);
            return 0;
        }
    }
}
