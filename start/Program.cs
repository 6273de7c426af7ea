using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "TitleScene";
        Console.WriteLine("start: " + scene);
        return 0;
    }
}
