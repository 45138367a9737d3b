/*
 * Revocation check scope: None 0 or WholeChain 1.
 */
namespace QualaZo.QualaZo_II.Tools
{
    enum RevocationCheckFlags
    {
        None,
        WholeChain
    }
}
