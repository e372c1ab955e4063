namespace NEON.Framework.GamePlay
{
    /// <summary>
    /// Attack animation picked through the animator's int parameter.
    /// </summary>
    public enum AttackAnimType
    {
        Dash
    }
}
