using System;
using Xamarin.Forms;

namespace DorreLix
{
    // The platform head, as DorreLix.Android would be: the console phone runs the app.
    public static class Program
    {
        public static void Main()
        {
            Forms.Init();
            new ConsolePhone(Console.In, Console.Out).Run(new App());
        }
    }
}
