namespace CRMMobile.Resx {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResource {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResource() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("CRMMobile.Resx.AppResource", typeof(AppResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CrmAprovado {
            get {
                return ResourceManager.GetString("CrmAprovado", resourceCulture);
            }
        }
        
        public static string CrmAtendDestinoRespCliente {
            get {
                return ResourceManager.GetString("CrmAtendDestinoRespCliente", resourceCulture);
            }
        }
        
        public static string CrmAtendimento {
            get {
                return ResourceManager.GetString("CrmAtendimento", resourceCulture);
            }
        }
        
        public static string CrmAtendimentoAlfabetico {
            get {
                return ResourceManager.GetString("CrmAtendimentoAlfabetico", resourceCulture);
            }
        }
        
        public static string CrmAtendimentoMaisAntigos {
            get {
                return ResourceManager.GetString("CrmAtendimentoMaisAntigos", resourceCulture);
            }
        }
        
        public static string CrmAtendimentoMaisRecentes {
            get {
                return ResourceManager.GetString("CrmAtendimentoMaisRecentes", resourceCulture);
            }
        }
        
        public static string CrmAtendimentos {
            get {
                return ResourceManager.GetString("CrmAtendimentos", resourceCulture);
            }
        }
        
        public static string CrmAtendimentoTamanho {
            get {
                return ResourceManager.GetString("CrmAtendimentoTamanho", resourceCulture);
            }
        }
        
        public static string CrmButtonConfig1 {
            get {
                return ResourceManager.GetString("CrmButtonConfig1", resourceCulture);
            }
        }
        
        public static string CrmButtonConfig2 {
            get {
                return ResourceManager.GetString("CrmButtonConfig2", resourceCulture);
            }
        }
        
        public static string CrmConexao {
            get {
                return ResourceManager.GetString("CrmConexao", resourceCulture);
            }
        }
        
        public static string CrmConnectionFailure1 {
            get {
                return ResourceManager.GetString("CrmConnectionFailure1", resourceCulture);
            }
        }
        
        public static string CrmConnectionFailure2 {
            get {
                return ResourceManager.GetString("CrmConnectionFailure2", resourceCulture);
            }
        }
        
        public static string CrmConnectionFailure3 {
            get {
                return ResourceManager.GetString("CrmConnectionFailure3", resourceCulture);
            }
        }
        
        public static string CrmErroDeseralizarRetornoAPI {
            get {
                return ResourceManager.GetString("CrmErroDeseralizarRetornoAPI", resourceCulture);
            }
        }
        
        public static string CrmErroNaoExisteAtendimentoStatus {
            get {
                return ResourceManager.GetString("CrmErroNaoExisteAtendimentoStatus", resourceCulture);
            }
        }
        
        public static string CrmFailAvanco {
            get {
                return ResourceManager.GetString("CrmFailAvanco", resourceCulture);
            }
        }
        
        public static string CrmFailEtapaSemFluxo {
            get {
                return ResourceManager.GetString("CrmFailEtapaSemFluxo", resourceCulture);
            }
        }
        
        public static string CrmFieldTextPendente {
            get {
                return ResourceManager.GetString("CrmFieldTextPendente", resourceCulture);
            }
        }
        
        public static string CrmFieldTextPendentes {
            get {
                return ResourceManager.GetString("CrmFieldTextPendentes", resourceCulture);
            }
        }
        
        public static string CrmLabelAbertaEm {
            get {
                return ResourceManager.GetString("CrmLabelAbertaEm", resourceCulture);
            }
        }
        
        public static string CrmLabelAbertura {
            get {
                return ResourceManager.GetString("CrmLabelAbertura", resourceCulture);
            }
        }
        
        public static string CrmLabelAExibir {
            get {
                return ResourceManager.GetString("CrmLabelAExibir", resourceCulture);
            }
        }
        
        public static string CrmLabelAnexadoPor {
            get {
                return ResourceManager.GetString("CrmLabelAnexadoPor", resourceCulture);
            }
        }
        
        public static string CrmLabelAnexos {
            get {
                return ResourceManager.GetString("CrmLabelAnexos", resourceCulture);
            }
        }
        
        public static string CrmLabelAplicarFiltros {
            get {
                return ResourceManager.GetString("CrmLabelAplicarFiltros", resourceCulture);
            }
        }
        
        public static string CrmLabelAplicativo {
            get {
                return ResourceManager.GetString("CrmLabelAplicativo", resourceCulture);
            }
        }
        
        public static string CrmLabelApresentacao {
            get {
                return ResourceManager.GetString("CrmLabelApresentacao", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovacao {
            get {
                return ResourceManager.GetString("CrmLabelAprovacao", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovacoes {
            get {
                return ResourceManager.GetString("CrmLabelAprovacoes", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovacoesEtapaDiferente {
            get {
                return ResourceManager.GetString("CrmLabelAprovacoesEtapaDiferente", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovacoesMesmaEtapa {
            get {
                return ResourceManager.GetString("CrmLabelAprovacoesMesmaEtapa", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovada {
            get {
                return ResourceManager.GetString("CrmLabelAprovada", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovadas {
            get {
                return ResourceManager.GetString("CrmLabelAprovadas", resourceCulture);
            }
        }
        
        public static string CrmLabelAprovar {
            get {
                return ResourceManager.GetString("CrmLabelAprovar", resourceCulture);
            }
        }
        
        public static string CrmLabelArquivo {
            get {
                return ResourceManager.GetString("CrmLabelArquivo", resourceCulture);
            }
        }
        
        public static string CrmLabelArquivos {
            get {
                return ResourceManager.GetString("CrmLabelArquivos", resourceCulture);
            }
        }
        
        public static string CrmLabelAssunto {
            get {
                return ResourceManager.GetString("CrmLabelAssunto", resourceCulture);
            }
        }
        
        public static string CrmLabelAtencao {
            get {
                return ResourceManager.GetString("CrmLabelAtencao", resourceCulture);
            }
        }
        
        public static string CrmLabelAtendentesDoGrupo {
            get {
                return ResourceManager.GetString("CrmLabelAtendentesDoGrupo", resourceCulture);
            }
        }
        
        public static string CrmLabelBaixar {
            get {
                return ResourceManager.GetString("CrmLabelBaixar", resourceCulture);
            }
        }
        
        public static string CrmLabelBateria {
            get {
                return ResourceManager.GetString("CrmLabelBateria", resourceCulture);
            }
        }
        
        public static string CrmLabelBtnConcluir {
            get {
                return ResourceManager.GetString("CrmLabelBtnConcluir", resourceCulture);
            }
        }
        
        public static string CrmLabelBtnLogin {
            get {
                return ResourceManager.GetString("CrmLabelBtnLogin", resourceCulture);
            }
        }
        
        public static string CrmLabelCancel {
            get {
                return ResourceManager.GetString("CrmLabelCancel", resourceCulture);
            }
        }
        
        public static string CrmLabelCondicaoConclusaoAtual {
            get {
                return ResourceManager.GetString("CrmLabelCondicaoConclusaoAtual", resourceCulture);
            }
        }
        
        public static string CrmLabelConectado {
            get {
                return ResourceManager.GetString("CrmLabelConectado", resourceCulture);
            }
        }
        
        public static string CrmLabelConexaoRede {
            get {
                return ResourceManager.GetString("CrmLabelConexaoRede", resourceCulture);
            }
        }
        
        public static string CrmLabelConfigGeral {
            get {
                return ResourceManager.GetString("CrmLabelConfigGeral", resourceCulture);
            }
        }
        
        public static string CrmLabelConfigGeral2 {
            get {
                return ResourceManager.GetString("CrmLabelConfigGeral2", resourceCulture);
            }
        }
        
        public static string CrmLabelConfigManual {
            get {
                return ResourceManager.GetString("CrmLabelConfigManual", resourceCulture);
            }
        }
        
        public static string CrmLabelConfigManual2 {
            get {
                return ResourceManager.GetString("CrmLabelConfigManual2", resourceCulture);
            }
        }
        
        public static string CrmLabelConfigQrCode {
            get {
                return ResourceManager.GetString("CrmLabelConfigQrCode", resourceCulture);
            }
        }
        
        public static string CrmLabelConfiguracoes {
            get {
                return ResourceManager.GetString("CrmLabelConfiguracoes", resourceCulture);
            }
        }
        
        public static string CrmLabelDadosAdicionais {
            get {
                return ResourceManager.GetString("CrmLabelDadosAdicionais", resourceCulture);
            }
        }
        
        public static string CrmLabelDadosAprovacao {
            get {
                return ResourceManager.GetString("CrmLabelDadosAprovacao", resourceCulture);
            }
        }
        
        public static string CrmLabelData {
            get {
                return ResourceManager.GetString("CrmLabelData", resourceCulture);
            }
        }
        
        public static string CrmLabelDataAbertura {
            get {
                return ResourceManager.GetString("CrmLabelDataAbertura", resourceCulture);
            }
        }
        
        public static string CrmLabelDataAgendamento {
            get {
                return ResourceManager.GetString("CrmLabelDataAgendamento", resourceCulture);
            }
        }
        
        public static string CrmLabelDataEspecifica {
            get {
                return ResourceManager.GetString("CrmLabelDataEspecifica", resourceCulture);
            }
        }
        
        public static string CrmLabelDataFim {
            get {
                return ResourceManager.GetString("CrmLabelDataFim", resourceCulture);
            }
        }
        
        public static string CrmLabelDataFimPrevisto {
            get {
                return ResourceManager.GetString("CrmLabelDataFimPrevisto", resourceCulture);
            }
        }
        
        public static string CrmLabelDataInicio {
            get {
                return ResourceManager.GetString("CrmLabelDataInicio", resourceCulture);
            }
        }
        
        public static string CrmLabelDescricao {
            get {
                return ResourceManager.GetString("CrmLabelDescricao", resourceCulture);
            }
        }
        
        public static string CrmLabelDescricaoSolicitacao {
            get {
                return ResourceManager.GetString("CrmLabelDescricaoSolicitacao", resourceCulture);
            }
        }
        
        public static string CrmLabelDetalhesDaTarefa {
            get {
                return ResourceManager.GetString("CrmLabelDetalhesDaTarefa", resourceCulture);
            }
        }
        
        public static string CrmLabelDigiteAqui {
            get {
                return ResourceManager.GetString("CrmLabelDigiteAqui", resourceCulture);
            }
        }
        
        public static string CrmLabelDiscussao {
            get {
                return ResourceManager.GetString("CrmLabelDiscussao", resourceCulture);
            }
        }
        
        public static string CrmLabelDispositivo {
            get {
                return ResourceManager.GetString("CrmLabelDispositivo", resourceCulture);
            }
        }
        
        public static string CrmLabelDownload {
            get {
                return ResourceManager.GetString("CrmLabelDownload", resourceCulture);
            }
        }
        
        public static string CrmLabelEnderecoUrl {
            get {
                return ResourceManager.GetString("CrmLabelEnderecoUrl", resourceCulture);
            }
        }
        
        public static string CrmLabelEnergiaBateria {
            get {
                return ResourceManager.GetString("CrmLabelEnergiaBateria", resourceCulture);
            }
        }
        
        public static string CrmLabelEstouPesquisandoPor {
            get {
                return ResourceManager.GetString("CrmLabelEstouPesquisandoPor", resourceCulture);
            }
        }
        
        public static string CrmLabelEtapaAtual {
            get {
                return ResourceManager.GetString("CrmLabelEtapaAtual", resourceCulture);
            }
        }
        
        public static string CrmLabelExemploUrl {
            get {
                return ResourceManager.GetString("CrmLabelExemploUrl", resourceCulture);
            }
        }
        
        public static string CrmLabelFiltros {
            get {
                return ResourceManager.GetString("CrmLabelFiltros", resourceCulture);
            }
        }
        
        public static string CrmLabelFiltrosAplicados {
            get {
                return ResourceManager.GetString("CrmLabelFiltrosAplicados", resourceCulture);
            }
        }
        
        public static string CrmLabeLgdaAlto {
            get {
                return ResourceManager.GetString("CrmLabeLgdaAlto", resourceCulture);
            }
        }
        
        public static string CrmLabeLgdaBaixo {
            get {
                return ResourceManager.GetString("CrmLabeLgdaBaixo", resourceCulture);
            }
        }
        
        public static string CrmLabeLgdaMedio {
            get {
                return ResourceManager.GetString("CrmLabeLgdaMedio", resourceCulture);
            }
        }
        
        public static string CrmLabelGrauDificuldade {
            get {
                return ResourceManager.GetString("CrmLabelGrauDificuldade", resourceCulture);
            }
        }
        
        public static string CrmLabelIdefinido {
            get {
                return ResourceManager.GetString("CrmLabelIdefinido", resourceCulture);
            }
        }
        
        public static string CrmLabelIdentificacao {
            get {
                return ResourceManager.GetString("CrmLabelIdentificacao", resourceCulture);
            }
        }
        
        public static string CrmLabelInformacoesAdicionais {
            get {
                return ResourceManager.GetString("CrmLabelInformacoesAdicionais", resourceCulture);
            }
        }
        
        public static string CrmLabelIniciadaADias {
            get {
                return ResourceManager.GetString("CrmLabelIniciadaADias", resourceCulture);
            }
        }
        
        public static string CrmLabelIniciadaHoje {
            get {
                return ResourceManager.GetString("CrmLabelIniciadaHoje", resourceCulture);
            }
        }
        
        public static string CrmLabelIniciadaOntem {
            get {
                return ResourceManager.GetString("CrmLabelIniciadaOntem", resourceCulture);
            }
        }
        
        public static string CrmLabelLimparFiltros {
            get {
                return ResourceManager.GetString("CrmLabelLimparFiltros", resourceCulture);
            }
        }
        
        public static string CrmLabelLogDoProcesso {
            get {
                return ResourceManager.GetString("CrmLabelLogDoProcesso", resourceCulture);
            }
        }
        
        public static string CrmLabelLogoff {
            get {
                return ResourceManager.GetString("CrmLabelLogoff", resourceCulture);
            }
        }
        
        public static string CrmLabelMarcarTodasComoLidas {
            get {
                return ResourceManager.GetString("CrmLabelMarcarTodasComoLidas", resourceCulture);
            }
        }
        
        public static string CrmLabelMensagem {
            get {
                return ResourceManager.GetString("CrmLabelMensagem", resourceCulture);
            }
        }
        
        public static string CrmLabelMensagensReferenteTarefas {
            get {
                return ResourceManager.GetString("CrmLabelMensagensReferenteTarefas", resourceCulture);
            }
        }
        
        public static string CrmLabelModeloDispositivo {
            get {
                return ResourceManager.GetString("CrmLabelModeloDispositivo", resourceCulture);
            }
        }
        
        public static string CrmLabelMotivo {
            get {
                return ResourceManager.GetString("CrmLabelMotivo", resourceCulture);
            }
        }
        
        public static string CrmLabelMotivodaRejeicao {
            get {
                return ResourceManager.GetString("CrmLabelMotivodaRejeicao", resourceCulture);
            }
        }
        
        public static string CrmLabelNao {
            get {
                return ResourceManager.GetString("CrmLabelNao", resourceCulture);
            }
        }
        
        public static string CrmLabelNaoLidas {
            get {
                return ResourceManager.GetString("CrmLabelNaoLidas", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhum {
            get {
                return ResourceManager.GetString("CrmLabelNenhum", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhuma {
            get {
                return ResourceManager.GetString("CrmLabelNenhuma", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhumAnexo {
            get {
                return ResourceManager.GetString("CrmLabelNenhumAnexo", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhumaNotificacao {
            get {
                return ResourceManager.GetString("CrmLabelNenhumaNotificacao", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhumaTarefa {
            get {
                return ResourceManager.GetString("CrmLabelNenhumaTarefa", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhumDadoAprovacao {
            get {
                return ResourceManager.GetString("CrmLabelNenhumDadoAprovacao", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhumDocumento {
            get {
                return ResourceManager.GetString("CrmLabelNenhumDocumento", resourceCulture);
            }
        }
        
        public static string CrmLabelNenhumResultadoEncontrado {
            get {
                return ResourceManager.GetString("CrmLabelNenhumResultadoEncontrado", resourceCulture);
            }
        }
        
        public static string CrmLabelNome {
            get {
                return ResourceManager.GetString("CrmLabelNome", resourceCulture);
            }
        }
        
        public static string CrmLabelNotificacoes {
            get {
                return ResourceManager.GetString("CrmLabelNotificacoes", resourceCulture);
            }
        }
        
        public static string CrmLabelNumeroAtendimento {
            get {
                return ResourceManager.GetString("CrmLabelNumeroAtendimento", resourceCulture);
            }
        }
        
        public static string CrmLabelOk {
            get {
                return ResourceManager.GetString("CrmLabelOk", resourceCulture);
            }
        }
        
        public static string CrmLabelOndeEncontrarQRCode {
            get {
                return ResourceManager.GetString("CrmLabelOndeEncontrarQRCode", resourceCulture);
            }
        }
        
        public static string CrmLabelOps {
            get {
                return ResourceManager.GetString("CrmLabelOps", resourceCulture);
            }
        }
        
        public static string CrmLabelOQueQRCode {
            get {
                return ResourceManager.GetString("CrmLabelOQueQRCode", resourceCulture);
            }
        }
        
        public static string CrmLabelPaAlta {
            get {
                return ResourceManager.GetString("CrmLabelPaAlta", resourceCulture);
            }
        }
        
        public static string CrmLabelPaBaixa {
            get {
                return ResourceManager.GetString("CrmLabelPaBaixa", resourceCulture);
            }
        }
        
        public static string CrmLabelPaNormal {
            get {
                return ResourceManager.GetString("CrmLabelPaNormal", resourceCulture);
            }
        }
        
        public static string CrmLabelPaUrgente {
            get {
                return ResourceManager.GetString("CrmLabelPaUrgente", resourceCulture);
            }
        }
        
        public static string CrmLabelPeriodo {
            get {
                return ResourceManager.GetString("CrmLabelPeriodo", resourceCulture);
            }
        }
        
        public static string CrmLabelPesquisa {
            get {
                return ResourceManager.GetString("CrmLabelPesquisa", resourceCulture);
            }
        }
        
        public static string CrmLabelPesquisando {
            get {
                return ResourceManager.GetString("CrmLabelPesquisando", resourceCulture);
            }
        }
        
        public static string CrmLabelPlanejamento {
            get {
                return ResourceManager.GetString("CrmLabelPlanejamento", resourceCulture);
            }
        }
        
        public static string CrmLabelPlataforma {
            get {
                return ResourceManager.GetString("CrmLabelPlataforma", resourceCulture);
            }
        }
        
        public static string CrmLabelPrioridade {
            get {
                return ResourceManager.GetString("CrmLabelPrioridade", resourceCulture);
            }
        }
        
        public static string CrmLabelProcessando {
            get {
                return ResourceManager.GetString("CrmLabelProcessando", resourceCulture);
            }
        }
        
        public static string CrmLabelReprovacao {
            get {
                return ResourceManager.GetString("CrmLabelReprovacao", resourceCulture);
            }
        }
        
        public static string CrmLabelReprovacoesEtapaDiferente {
            get {
                return ResourceManager.GetString("CrmLabelReprovacoesEtapaDiferente", resourceCulture);
            }
        }
        
        public static string CrmLabelReprovacoesMesmaEtapa {
            get {
                return ResourceManager.GetString("CrmLabelReprovacoesMesmaEtapa", resourceCulture);
            }
        }
        
        public static string CrmLabelReprovada {
            get {
                return ResourceManager.GetString("CrmLabelReprovada", resourceCulture);
            }
        }
        
        public static string CrmLabelReprovadas {
            get {
                return ResourceManager.GetString("CrmLabelReprovadas", resourceCulture);
            }
        }
        
        public static string CrmLabelReprovar {
            get {
                return ResourceManager.GetString("CrmLabelReprovar", resourceCulture);
            }
        }
        
        public static string CrmLabelResultado {
            get {
                return ResourceManager.GetString("CrmLabelResultado", resourceCulture);
            }
        }
        
        public static string CrmLabelResultadoEncontrado {
            get {
                return ResourceManager.GetString("CrmLabelResultadoEncontrado", resourceCulture);
            }
        }
        
        public static string CrmLabelResultadosEncontrados {
            get {
                return ResourceManager.GetString("CrmLabelResultadosEncontrados", resourceCulture);
            }
        }
        
        public static string CrmLabelResumo {
            get {
                return ResourceManager.GetString("CrmLabelResumo", resourceCulture);
            }
        }
        
        public static string CrmLabelSaAgendado {
            get {
                return ResourceManager.GetString("CrmLabelSaAgendado", resourceCulture);
            }
        }
        
        public static string CrmLabelSaAgendadoResp {
            get {
                return ResourceManager.GetString("CrmLabelSaAgendadoResp", resourceCulture);
            }
        }
        
        public static string CrmLabelSaAguardando3os {
            get {
                return ResourceManager.GetString("CrmLabelSaAguardando3os", resourceCulture);
            }
        }
        
        public static string CrmLabelSaAvaliado {
            get {
                return ResourceManager.GetString("CrmLabelSaAvaliado", resourceCulture);
            }
        }
        
        public static string CrmLabelSaCancelado {
            get {
                return ResourceManager.GetString("CrmLabelSaCancelado", resourceCulture);
            }
        }
        
        public static string CrmLabelSaConcluido {
            get {
                return ResourceManager.GetString("CrmLabelSaConcluido", resourceCulture);
            }
        }
        
        public static string CrmLabelSaConcluidoAConf {
            get {
                return ResourceManager.GetString("CrmLabelSaConcluidoAConf", resourceCulture);
            }
        }
        
        public static string CrmLabelSaConcluidoAut {
            get {
                return ResourceManager.GetString("CrmLabelSaConcluidoAut", resourceCulture);
            }
        }
        
        public static string CrmLabelSaConfirmado {
            get {
                return ResourceManager.GetString("CrmLabelSaConfirmado", resourceCulture);
            }
        }
        
        public static string CrmLabelSaDespertado {
            get {
                return ResourceManager.GetString("CrmLabelSaDespertado", resourceCulture);
            }
        }
        
        public static string CrmLabelSaEmAndamento {
            get {
                return ResourceManager.GetString("CrmLabelSaEmAndamento", resourceCulture);
            }
        }
        
        public static string CrmLabelSalvar {
            get {
                return ResourceManager.GetString("CrmLabelSalvar", resourceCulture);
            }
        }
        
        public static string CrmLabelSemMaisResultados {
            get {
                return ResourceManager.GetString("CrmLabelSemMaisResultados", resourceCulture);
            }
        }
        
        public static string CrmLabelSenha {
            get {
                return ResourceManager.GetString("CrmLabelSenha", resourceCulture);
            }
        }
        
        public static string CrmLabelSim {
            get {
                return ResourceManager.GetString("CrmLabelSim", resourceCulture);
            }
        }
        
        public static string CrmLabelSobre {
            get {
                return ResourceManager.GetString("CrmLabelSobre", resourceCulture);
            }
        }
        
        public static string CrmLabelSolicitante {
            get {
                return ResourceManager.GetString("CrmLabelSolicitante", resourceCulture);
            }
        }
        
        public static string CrmLabelSolicitantes {
            get {
                return ResourceManager.GetString("CrmLabelSolicitantes", resourceCulture);
            }
        }
        
        public static string CrmLabelSolucao {
            get {
                return ResourceManager.GetString("CrmLabelSolucao", resourceCulture);
            }
        }
        
        public static string CrmLabelStatus {
            get {
                return ResourceManager.GetString("CrmLabelStatus", resourceCulture);
            }
        }
        
        public static string CrmLabelStatusAtual {
            get {
                return ResourceManager.GetString("CrmLabelStatusAtual", resourceCulture);
            }
        }
        
        public static string CrmLabelStatusBateria {
            get {
                return ResourceManager.GetString("CrmLabelStatusBateria", resourceCulture);
            }
        }
        
        public static string CrmLabelStatusDoAtendimento {
            get {
                return ResourceManager.GetString("CrmLabelStatusDoAtendimento", resourceCulture);
            }
        }
        
        public static string CrmLabelStepTaskAtual {
            get {
                return ResourceManager.GetString("CrmLabelStepTaskAtual", resourceCulture);
            }
        }
        
        public static string CrmLabelSucesso {
            get {
                return ResourceManager.GetString("CrmLabelSucesso", resourceCulture);
            }
        }
        
        public static string CrmLabelTamanho {
            get {
                return ResourceManager.GetString("CrmLabelTamanho", resourceCulture);
            }
        }
        
        public static string CrmLabelTarefaSelecionada {
            get {
                return ResourceManager.GetString("CrmLabelTarefaSelecionada", resourceCulture);
            }
        }
        
        public static string CrmLabelTarefaSemAnexo {
            get {
                return ResourceManager.GetString("CrmLabelTarefaSemAnexo", resourceCulture);
            }
        }
        
        public static string CrMLabelTarefaSemDiscussao {
            get {
                return ResourceManager.GetString("CrMLabelTarefaSemDiscussao", resourceCulture);
            }
        }
        
        public static string CrmLabelTarefasSelecionadas {
            get {
                return ResourceManager.GetString("CrmLabelTarefasSelecionadas", resourceCulture);
            }
        }
        
        public static string CrmLabelTipoConexao {
            get {
                return ResourceManager.GetString("CrmLabelTipoConexao", resourceCulture);
            }
        }
        
        public static string CrmLabelTipoDoAtendimento {
            get {
                return ResourceManager.GetString("CrmLabelTipoDoAtendimento", resourceCulture);
            }
        }
        
        public static string CrmLabelTotalAnexo {
            get {
                return ResourceManager.GetString("CrmLabelTotalAnexo", resourceCulture);
            }
        }
        
        public static string CrmLabelTotalAnexos {
            get {
                return ResourceManager.GetString("CrmLabelTotalAnexos", resourceCulture);
            }
        }
        
        public static string CrmLabelUrl {
            get {
                return ResourceManager.GetString("CrmLabelUrl", resourceCulture);
            }
        }
        
        public static string CrmLabelUrlCopiada {
            get {
                return ResourceManager.GetString("CrmLabelUrlCopiada", resourceCulture);
            }
        }
        
        public static string CrmLabelUsuario {
            get {
                return ResourceManager.GetString("CrmLabelUsuario", resourceCulture);
            }
        }
        
        public static string CrmLabelUsuarioDiscussao {
            get {
                return ResourceManager.GetString("CrmLabelUsuarioDiscussao", resourceCulture);
            }
        }
        
        public static string CrmLabelUsuariosDiscussao {
            get {
                return ResourceManager.GetString("CrmLabelUsuariosDiscussao", resourceCulture);
            }
        }
        
        public static string CrmLabelVamosComecar {
            get {
                return ResourceManager.GetString("CrmLabelVamosComecar", resourceCulture);
            }
        }
        
        public static string CrmLabelVer {
            get {
                return ResourceManager.GetString("CrmLabelVer", resourceCulture);
            }
        }
        
        public static string CrmLabelVersaoAplicativo {
            get {
                return ResourceManager.GetString("CrmLabelVersaoAplicativo", resourceCulture);
            }
        }
        
        public static string CrmLabelVersaoPlataforma {
            get {
                return ResourceManager.GetString("CrmLabelVersaoPlataforma", resourceCulture);
            }
        }
        
        public static string CrmLabelVoce {
            get {
                return ResourceManager.GetString("CrmLabelVoce", resourceCulture);
            }
        }
        
        public static string CrmMenuHome {
            get {
                return ResourceManager.GetString("CrmMenuHome", resourceCulture);
            }
        }
        
        public static string CrmMeusAtendimentos {
            get {
                return ResourceManager.GetString("CrmMeusAtendimentos", resourceCulture);
            }
        }
        
        public static string CrmMsgAprovadaAtravesAPP {
            get {
                return ResourceManager.GetString("CrmMsgAprovadaAtravesAPP", resourceCulture);
            }
        }
        
        public static string CrmMsgEndAtualizado {
            get {
                return ResourceManager.GetString("CrmMsgEndAtualizado", resourceCulture);
            }
        }
        
        public static string CrmMsgInformeEndereco {
            get {
                return ResourceManager.GetString("CrmMsgInformeEndereco", resourceCulture);
            }
        }
        
        public static string CrmMsgInstConfigurar {
            get {
                return ResourceManager.GetString("CrmMsgInstConfigurar", resourceCulture);
            }
        }
        
        public static string CrmMsgResultadoAvancoTarefas {
            get {
                return ResourceManager.GetString("CrmMsgResultadoAvancoTarefas", resourceCulture);
            }
        }
        
        public static string CrmMsgResultadoAvancoTarefasSucesso {
            get {
                return ResourceManager.GetString("CrmMsgResultadoAvancoTarefasSucesso", resourceCulture);
            }
        }
        
        public static string CrmMsgResultadoAvancoTarefaSucesso {
            get {
                return ResourceManager.GetString("CrmMsgResultadoAvancoTarefaSucesso", resourceCulture);
            }
        }
        
        public static string CrmMsgTarefaNaoLocalizada {
            get {
                return ResourceManager.GetString("CrmMsgTarefaNaoLocalizada", resourceCulture);
            }
        }
        
        public static string CrmPrecisaAjuda {
            get {
                return ResourceManager.GetString("CrmPrecisaAjuda", resourceCulture);
            }
        }
        
        public static string CrmProcessoFinalizado {
            get {
                return ResourceManager.GetString("CrmProcessoFinalizado", resourceCulture);
            }
        }
        
        public static string CrmProcessoFinalizadoComErro {
            get {
                return ResourceManager.GetString("CrmProcessoFinalizadoComErro", resourceCulture);
            }
        }
        
        public static string CrmRejeitado {
            get {
                return ResourceManager.GetString("CrmRejeitado", resourceCulture);
            }
        }
        
        public static string CrmSearchEntry {
            get {
                return ResourceManager.GetString("CrmSearchEntry", resourceCulture);
            }
        }
        
        public static string CrmSearchLockup {
            get {
                return ResourceManager.GetString("CrmSearchLockup", resourceCulture);
            }
        }
        
        public static string CrmSelecionar {
            get {
                return ResourceManager.GetString("CrmSelecionar", resourceCulture);
            }
        }
        
        public static string CrmSem {
            get {
                return ResourceManager.GetString("CrmSem", resourceCulture);
            }
        }
        
        public static string CrmTentarNovamente {
            get {
                return ResourceManager.GetString("CrmTentarNovamente", resourceCulture);
            }
        }
        
        public static string CrmTextNaoPossuiDiscussao {
            get {
                return ResourceManager.GetString("CrmTextNaoPossuiDiscussao", resourceCulture);
            }
        }
        
        public static string CrmTextNaoTenhoQrCode {
            get {
                return ResourceManager.GetString("CrmTextNaoTenhoQrCode", resourceCulture);
            }
        }
        
        public static string CrmTextOndeEncontrarQRCode {
            get {
                return ResourceManager.GetString("CrmTextOndeEncontrarQRCode", resourceCulture);
            }
        }
        
        public static string CrmTextSignificadoQRCode {
            get {
                return ResourceManager.GetString("CrmTextSignificadoQRCode", resourceCulture);
            }
        }
        
        public static string CrmTitle {
            get {
                return ResourceManager.GetString("CrmTitle", resourceCulture);
            }
        }
        
        public static string CrmTitleAtuar {
            get {
                return ResourceManager.GetString("CrmTitleAtuar", resourceCulture);
            }
        }
        
        public static string CrmTitleAvancarEtapa {
            get {
                return ResourceManager.GetString("CrmTitleAvancarEtapa", resourceCulture);
            }
        }
        
        public static string CrmTitleConfigManual {
            get {
                return ResourceManager.GetString("CrmTitleConfigManual", resourceCulture);
            }
        }
        
        public static string CrmTitleInformacoesAplicativo {
            get {
                return ResourceManager.GetString("CrmTitleInformacoesAplicativo", resourceCulture);
            }
        }
        
        public static string CrmTitleQrCode {
            get {
                return ResourceManager.GetString("CrmTitleQrCode", resourceCulture);
            }
        }
        
        public static string CrmTitleQueAtuei {
            get {
                return ResourceManager.GetString("CrmTitleQueAtuei", resourceCulture);
            }
        }
        
        public static string CrmTitleQueSolicitei {
            get {
                return ResourceManager.GetString("CrmTitleQueSolicitei", resourceCulture);
            }
        }
        
        public static string CrmTitleTarefa {
            get {
                return ResourceManager.GetString("CrmTitleTarefa", resourceCulture);
            }
        }
        
        public static string CrmTitleTarefaAtuar {
            get {
                return ResourceManager.GetString("CrmTitleTarefaAtuar", resourceCulture);
            }
        }
        
        public static string CrmTitleTarefas {
            get {
                return ResourceManager.GetString("CrmTitleTarefas", resourceCulture);
            }
        }
        
        public static string CrmTitleTipoDeAtendimento {
            get {
                return ResourceManager.GetString("CrmTitleTipoDeAtendimento", resourceCulture);
            }
        }
        
        public static string CrmTodosAtendimentos {
            get {
                return ResourceManager.GetString("CrmTodosAtendimentos", resourceCulture);
            }
        }
        
        public static string CrmToken {
            get {
                return ResourceManager.GetString("CrmToken", resourceCulture);
            }
        }
        
        public static string CrmVerMais {
            get {
                return ResourceManager.GetString("CrmVerMais", resourceCulture);
            }
        }
        
        public static string CrmVideoExplicativo {
            get {
                return ResourceManager.GetString("CrmVideoExplicativo", resourceCulture);
            }
        }
        
        public static string LabelLogoff {
            get {
                return ResourceManager.GetString("LabelLogoff", resourceCulture);
            }
        }
        
        public static string LabelMaisRecentes {
            get {
                return ResourceManager.GetString("LabelMaisRecentes", resourceCulture);
            }
        }
        
        public static string LabelProximo {
            get {
                return ResourceManager.GetString("LabelProximo", resourceCulture);
            }
        }
        
        public static string MessageAjustarTermosdePesquisa {
            get {
                return ResourceManager.GetString("MessageAjustarTermosdePesquisa", resourceCulture);
            }
        }
        
        public static string MessageBuscarTarefaErro {
            get {
                return ResourceManager.GetString("MessageBuscarTarefaErro", resourceCulture);
            }
        }
        
        public static string MessageCarregandoInformacoes {
            get {
                return ResourceManager.GetString("MessageCarregandoInformacoes", resourceCulture);
            }
        }
        
        public static string MessageConfirmaExclusaoNotificacao {
            get {
                return ResourceManager.GetString("MessageConfirmaExclusaoNotificacao", resourceCulture);
            }
        }
        
        public static string MessageDesejaRealmenteFazerLogout {
            get {
                return ResourceManager.GetString("MessageDesejaRealmenteFazerLogout", resourceCulture);
            }
        }
        
        public static string MessageFailSaveRequiredParam {
            get {
                return ResourceManager.GetString("MessageFailSaveRequiredParam", resourceCulture);
            }
        }
        
        public static string MessageFalhaConexaoApi {
            get {
                return ResourceManager.GetString("MessageFalhaConexaoApi", resourceCulture);
            }
        }
        
        public static string MessageLoginSenhaInvalida {
            get {
                return ResourceManager.GetString("MessageLoginSenhaInvalida", resourceCulture);
            }
        }
        
        public static string MessageLoginUsuarioNaoEncontrado {
            get {
                return ResourceManager.GetString("MessageLoginUsuarioNaoEncontrado", resourceCulture);
            }
        }
        
        public static string MessageNenhumTipoAtendimentoEncontrado {
            get {
                return ResourceManager.GetString("MessageNenhumTipoAtendimentoEncontrado", resourceCulture);
            }
        }
        
        public static string MessageNotificacaoDesabilitada {
            get {
                return ResourceManager.GetString("MessageNotificacaoDesabilitada", resourceCulture);
            }
        }
        
        public static string MessagePadrao {
            get {
                return ResourceManager.GetString("MessagePadrao", resourceCulture);
            }
        }
        
        public static string MessageSalvandoInformacoes {
            get {
                return ResourceManager.GetString("MessageSalvandoInformacoes", resourceCulture);
            }
        }
        
        public static string MessageSemAtendimentoAtuar {
            get {
                return ResourceManager.GetString("MessageSemAtendimentoAtuar", resourceCulture);
            }
        }
        
        public static string MessageSemAtendimentoAtuei {
            get {
                return ResourceManager.GetString("MessageSemAtendimentoAtuei", resourceCulture);
            }
        }
        
        public static string MessageSemAtendimentoSolicitei {
            get {
                return ResourceManager.GetString("MessageSemAtendimentoSolicitei", resourceCulture);
            }
        }
        
        public static string MessageSemConexaoInternet {
            get {
                return ResourceManager.GetString("MessageSemConexaoInternet", resourceCulture);
            }
        }
        
        public static string textLeitorQRCode {
            get {
                return ResourceManager.GetString("textLeitorQRCode", resourceCulture);
            }
        }
        
        public static string TitleConfirmacao {
            get {
                return ResourceManager.GetString("TitleConfirmacao", resourceCulture);
            }
        }
    }
}
