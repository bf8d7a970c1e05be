namespace PelraVex.Model
{
    using System;

    /// <summary>
    /// A record stored under an int id.
    /// </summary>
    internal interface IKeyed
    {
        int Id { get; set; }
    }

    /// <summary>
    /// A record stored under a Guid id.
    /// </summary>
    internal interface IGuidKeyed
    {
        Guid Id { get; set; }
    }
}
