// Stands in for StrangeIoC's [Inject] / [Inject(name)] attribute (global namespace, as in StrangeIoC).
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class Inject : Attribute
{
    public Inject() { }

    public Inject(object n) { name = n; }

    public object name { get; set; }
}
