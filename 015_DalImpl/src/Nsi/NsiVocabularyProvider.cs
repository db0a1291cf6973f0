/*
 * Typed extension over Get(Type): fetches the vocabulary for T and casts it to INsiVocabulary<T>.
 */
namespace LordaLia.WebOffice.Dom.Nsi
{
    public static class NsiVocabularyProvider
    {
        public static INsiVocabulary<T> Get<T>(this INsiVocabularyProvider self)
        {
            return (INsiVocabulary<T>)self.Get(typeof(T));
        }
    }
}
