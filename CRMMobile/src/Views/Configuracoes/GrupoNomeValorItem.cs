
/*
 * Data types for grouped name-value lists, where each group is a named collection of items.
 */
namespace CRMMobile.Views.Configuracoes
{
  public class NomeValorItem
  {
    public int Id { get; set; }
    public string Nome { get; set; }
    public string Valor { get; set; }
    public bool TemDetalhes { get; set; }
  }

  public class GrupoNomeValorItem : ObservableCollectionFast<NomeValorItem>
  {
    public string NomeGrupo { get; set; }
  }
}
