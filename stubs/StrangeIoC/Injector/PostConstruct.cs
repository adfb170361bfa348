// Stands in for StrangeIoC's [PostConstruct] attribute (global namespace): called after injection, lowest priority first.
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstruct : Attribute
{
    public PostConstruct() { }

    public PostConstruct(int p) { priority = p; }

    public int priority { get; set; }
}
