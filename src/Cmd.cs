using System;

// Marks a public static method of CommandLine as a developer console command.
[AttributeUsage(AttributeTargets.Method)]
public class Cmd : Attribute
{
}
