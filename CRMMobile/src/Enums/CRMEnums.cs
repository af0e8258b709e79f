/*
 * Enumerations with explicit numbers; changing a number changes what any stored or compared value
 * means.
 */
using CyroTro.Xamarin;

namespace CRMMobile.Enums
{
    /// <summary>
    /// Each status maps through SOLRITRAEnumItem to a single-letter code; both the number and the letter
    /// must stay fixed.
    /// </summary>
    public enum CRMSituacaoAtendimento
    {
        [SOLRITRAEnumItem("A")]
        saEmAndamento = 0,
        [SOLRITRAEnumItem("R")]
        saConcluido = 1,
        [SOLRITRAEnumItem("O")]
        saConcluidoAConf = 2,
        [SOLRITRAEnumItem("F")]
        saConfirmado = 3,
        [SOLRITRAEnumItem("U")]
        saConcluidoAut = 4,
        [SOLRITRAEnumItem("V")]
        saAvaliado = 5,
        [SOLRITRAEnumItem("G")]
        saAgendado = 6,
        [SOLRITRAEnumItem("E")]
        saAgendadoResp = 7,
        [SOLRITRAEnumItem("T")]
        saAguardando3os = 8,
        [SOLRITRAEnumItem("C")]
        saCancelado = 9,
        [SOLRITRAEnumItem("D")]
        saDespertado = 10
    }
    public enum CRMPrioridadeAtendimento
    {
        /// <summary>
        /// Values rise ten-fold, so a numeric comparison follows declaration order, with paBaixa
        /// lowest and paUrgente highest.
        /// </summary>
        paBaixa = 10,
        paNormal = 100,
        paAlta = 1000,
        paUrgente = 10000
    }
    public enum CRMPageOrder
    {
        Solicitei = 0,
        Atuar = 1,
        Atuei = 2
    }
    public enum FilterDateType
    {
        Nenhuma = 0,
        DataEspecifica = 1,
        Periodo = 2
    }

    public enum CrmSendSituationEnum
    {
        /// <summary>
        /// NotSend and Send are 0 and 1; Read and Hidden are the only values above 1.
        /// </summary>
        NotSend = 0,
        Send = 1,
        Read = 2,
        Hidden = 3
    }
    public enum CRMGrauDificuldadeAtendimento
    {
        /// <summary>
        /// Same ten-fold spacing as the priority enum: 10, 100, 1000.
        /// </summary>
        gdaBaixo = 10,
        gdaMedio = 100,
        gdaAlto = 1000
    }
    public enum CRMFinalidadeAprovacao
    {
        /// <summary>
        /// Numbering starts at 1, so default(CRMFinalidadeAprovacao), which is 0, names no member.
        /// </summary>
        Aprovar = 1,
        Reprovar = 2,
        Todas = 3
    }
    public enum CRMContextPopUpAprovarReprovar
    {
        BasePage = 0,
        EditPage = 1
    }
}
