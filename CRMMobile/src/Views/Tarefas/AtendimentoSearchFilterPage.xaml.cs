/*
 * A popup page where the user builds a search filter for attendances from a single date or a
 * period, free-text requesters, attendance types picked from a text search, and status toggle
 * buttons. When built from an existing SearchFilterParams, the BindingParams methods copy its
 * values back into the controls. Apply rebuilds a fresh SearchFilterParams from the controls
 * through the SetFilter methods, and closing sends FilterParams through MessagingCenter under the
 * key "FilterParams". The Apply and Clear buttons are restyled by RefreshDisableEnableFilter. That
 * method also rewrites FilterParams.StatusList from the status buttons, so where it is called
 * relative to BindingParamsStatus matters.
 */
using CRMMobile.Controls;
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.Resx;
using CRMMobile.Services.Atendimento;
using CRMMobile.ViewsModel;
using CyroTro.Xamarin;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Tarefas
{
    public partial class AtendimentoSearchFilterPage : SOLRITRAPagePopUp   
    {
        /// <summary>
        /// Text bound to the first date entry, written in the current culture's short date pattern.
        /// </summary>
        private string _firstDate = string.Empty;
        private DateTimeFormatInfo dtfi = CultureInfo.CurrentCulture.DateTimeFormat;
        /// <summary>
        /// The filter being edited. It is seeded from the constructor argument, replaced by Apply
        /// and Clear, and sent by SenderMessageCenter.
        /// </summary>
        private SearchFilterParams FilterParams = new SearchFilterParams();
        /// <summary>
        /// Duration in milliseconds of the slide-down animation in SlideFilterDown.
        /// </summary>
        private const int VELOCIDADE_ANIMACAO_FRAME_RESUMO = 350;
        /// <summary>
        /// Height of the rectangle the frames shrink to when sliding off screen.
        /// </summary>
        private const int ALTURA_MINIMA_FRAME = 1;
        private string _secondDate = string.Empty;
        /// <summary>
        /// 0 selects a single date and 1 selects a period; SetVisibleDate and SetFilterDateValues
        /// branch on it.
        /// </summary>
        private int LocalDateType;
        private bool _stackrequestersisvisible;
        private bool _stacktipoatendimentoisvisible;
        private bool _listaTipoAtendimentoVisible;
        private double _opacityContainers = 1;
        private bool _enableContainers = true;
        private bool _frameSemResultados;
        /// <summary>
        /// Height of the attendance type result list; AjustarTamanhoListaTipoAtendimentos replaces
        /// it once results arrive.
        /// </summary>
        private double _tamanhoListaTipoAtendimentos = 110;

        /// <summary>
        /// Source that BuscarTipoAtendimentos queries by text.
        /// </summary>
        public TipoAtendimentoViewModelResult TiposAtendimentos;
        public string FirstDate { get => _firstDate; set { _firstDate = value; NotifyPropertyChanged(nameof(FirstDate)); } }
        public string SecondDate { get => _secondDate; set { _secondDate = value; NotifyPropertyChanged(nameof(SecondDate)); } }

        /// <summary>
        /// Setting either visibility flag also calls RefreshDisableEnableFilter(null), so the
        /// buttons are restyled and StatusList is rebuilt on every change.
        /// </summary>
        public bool StackRequestersIsVisible { get => _stackrequestersisvisible; set { _stackrequestersisvisible = value; RefreshDisableEnableFilter(null); NotifyPropertyChanged(nameof(StackRequestersIsVisible)); } }
        public bool StackTipoAtendimentoIsVisible { get => _stacktipoatendimentoisvisible; set { _stacktipoatendimentoisvisible = value; RefreshDisableEnableFilter(null); NotifyPropertyChanged(nameof(StackTipoAtendimentoIsVisible)); } }

        /// <summary>
        /// Selects which search list and which entry AddRequesterTipoAtendimento works on.
        /// </summary>
        enum ContextoStacks
        {
            Solicitante = 0,
            TipoAtendimento = 1
        }

        /// <summary>
        /// Requester chips, bound to requestersCollection. vmSearchTipoAtendimento holds the
        /// attendance type chips for tipoAtendimentoCollection.
        /// </summary>
        private AtendimentoSearchVM vmSearch;
        private AtendimentoSearchVM vmSearchTipoAtendimento;

        /// <summary>
        /// True when either chip list has items, or when any of the requester, status or type lists
        /// in FilterParams is non-empty. Otherwise it is true only if a date type is set and
        /// FirstDate is not MinValue. For example, with no chips and no lists, a DataEspecifica
        /// type with a real FirstDate gives true, while Nenhuma gives false.
        /// </summary>
        private bool HasFilter
        {
            get
            {
                if (FilterParams == null) return false;
                if (vmSearchTipoAtendimento.Items.Count <= 0 && vmSearch.Items.Count <= 0)
                {
                    // These nested ifs return only in the innermost branch; if any list has items,
                    // control falls out of the block to return true.
                    if ((FilterParams.RequesterList?.Count ?? 0) <= 0)
                        if ((FilterParams.StatusList?.Count ?? 0) <= 0)
                            if ((FilterParams.RequesterListTipoAtendimento?.Count ?? 0) <= 0)
                                if (FilterParams.FilterDateType != FilterDateType.Nenhuma)
                                    return FilterParams.FirstDate != DateTime.MinValue;
                                else
                                    return false;
                }

                return true;
            }
        }


        /// <summary>
        /// Opacity bound to the page containers. ControlarOpacidadeElements sets it to 0.2 while
        /// the attendance type entry has focus.
        /// </summary>
        public double OpacityContainers
        {
            get => _opacityContainers;
            set
            {
                _opacityContainers = value;
                NotifyPropertyChanged(nameof(OpacityContainers));
            }
        }


        public bool EnableContainers
        {
            get => _enableContainers;
            set
            {
                _enableContainers = value;
                NotifyPropertyChanged(nameof(EnableContainers));
            }
        }

        public bool ListTipoAtendimentoVisible
        {
            get => _listaTipoAtendimentoVisible;
            set
            {
                _listaTipoAtendimentoVisible = value;
                NotifyPropertyChanged(nameof(ListTipoAtendimentoVisible));
            }
        }

        public bool FrameSemResultadosPesquisados
        {
            get => _frameSemResultados;
            set
            {
                _frameSemResultados = value;
                NotifyPropertyChanged(nameof(FrameSemResultadosPesquisados));
            }
        }


        public double TamanhoListaTipoAtendimentos
        {
            get => _tamanhoListaTipoAtendimentos;
            set
            {
                _tamanhoListaTipoAtendimentos = value;
                NotifyPropertyChanged(nameof(TamanhoListaTipoAtendimentos));
            }
        }

        
        /// <summary>
        /// Colors that EnabledDisableFilterAplly applies to the Apply and Clear buttons.
        /// </summary>
        Xamarin.Forms.Color disableButton = Xamarin.Forms.Color.FromRgb(109, 114, 120); 
        Xamarin.Forms.Color enabledButton = Xamarin.Forms.Color.FromHex("#0C9ABE");

        #region INICIALIZE

        public AtendimentoSearchFilterPage()
        {
            LocalInicialize();
        }

        /// <summary>
        /// A null argument is replaced by an empty filter, so the BindingParams steps in
        /// LocalInicialize restore nothing.
        /// </summary>
        public AtendimentoSearchFilterPage(SearchFilterParams filterparams)
        {
            if (filterparams == null)
                filterparams = new SearchFilterParams();

            FilterParams = filterparams;
            LocalInicialize();
        }


        /// <summary>
        /// True or false forces the buttons on or off. Null recomputes: it rebuilds StatusList from
        /// the buttons, then enables when either date entry has text, either chip list has items,
        /// or any status is selected.
        /// </summary>
        void RefreshDisableEnableFilter(bool? state)
        {            
            if (state != null && state.Value == true)
            {
                EnabledDisableFilterAplly(true);
                return;
            }
            else if (state != null && state.Value == false)
            {
                EnabledDisableFilterAplly(false);
                return;
            }

            // This replaces FilterParams.StatusList with the buttons' current selection, so it
            // must not run before BindingParamsStatus has applied the incoming statuses.
            SetFilterStatusValues();
            if (string.IsNullOrEmpty(firstDate.Text)
                && string.IsNullOrEmpty(secondDate.Text)
                && vmSearchTipoAtendimento.Items.Count == 0
                && vmSearch.Items.Count == 0
                && !FilterParams.StatusList.Any())
                EnabledDisableFilterAplly(false);
            else
                EnabledDisableFilterAplly(true);
        }

        /// <summary>
        /// Styles the buttons as active or dimmed to 0.4 opacity. When dimming, Clear stays active
        /// if HasFilter still finds something to clear.
        /// </summary>
        private void EnabledDisableFilterAplly(bool state)
        {
            if (state)
            {
                btnApplay.IsEnabled = true;
                btnApplay.Opacity = 1;
                btnApplay.BackgroundColor = enabledButton;
                btnApplay.BorderColor = enabledButton;
                btnApplay.TextColor = Color.White;
                btnClear.IsEnabled = true;
                btnClear.Opacity = 1;
                btnClear.TextColor = enabledButton;
                btnClear.BorderColor = enabledButton;
            }
            else
            {
                btnApplay.Opacity = 0.4;
                btnApplay.BackgroundColor = disableButton;
                btnApplay.BorderColor = disableButton;
                btnApplay.TextColor = Color.White;

                if (!HasFilter)
                {
                    btnClear.Opacity = 0.4;
                    btnClear.TextColor = disableButton;
                    btnClear.BorderColor = disableButton;
                }
            }
        }


        /// <summary>
        /// InitializeComponent must run first because the later steps touch named controls. The
        /// pickers are set to MinValue before their DateSelected handlers are attached, so that
        /// assignment does not write into FirstDate or SecondDate.
        /// </summary>
        private void LocalInicialize()
        {
            InitializeComponent();
            InicializePage();
            DefinePlaceHolderDate();
            firstDate.BindingContext = this;
            secondDate.BindingContext = this;
            datePickerCalendFirst.Date = DateTime.MinValue;
            datePickerCalendSecond.Date = DateTime.MinValue;
            datePickerCalendFirst.DateSelected += DatePickerCalend_DateSelected;
            datePickerCalendSecond.DateSelected += DatePickerCalendSecond_DateSelected;
        }

        #endregion

        #region event

        /// <summary>
        /// Applies the culture's short date pattern as the entry mask and picker format. Any
        /// exception is swallowed so the page still opens.
        /// </summary>
        private void DefinePlaceHolderDate()
        {
            try
            {
                firstDate.Placeholder = GetPlaceHolder(); secondDate.Placeholder = GetPlaceHolder();
                MaskedBehaviorFirstDate.Mask = dtfi.ShortDatePattern;
                MaskedBehaviorSecondDate.Mask = dtfi.ShortDatePattern;
                datePickerCalendFirst.Format = dtfi.ShortDatePattern;
                datePickerCalendSecond.Format = dtfi.ShortDatePattern;
            }
            catch { };
        }

        /// <summary>
        /// Upper-cases the pattern and blanks its letters, so "dd/MM/yyyy" becomes "  /  /    ",
        /// leaving only the separators as placeholder.
        /// </summary>
        private string GetPlaceHolder()
        {
            return dtfi.ShortDatePattern.ToUpper().Replace('Y', ' ').Replace('M', ' ').Replace('D', ' ');
        }

        /// <summary>
        /// Copies the picked date into the bound entry text and forces the buttons on.
        /// </summary>
        private void DatePickerCalend_DateSelected(object sender, DateChangedEventArgs e)
        {
            FirstDate = datePickerCalendFirst.Date.ToString(dtfi.ShortDatePattern);
            RefreshDisableEnableFilter(true);
        }

        private void DatePickerCalendSecond_DateSelected(object sender, DateChangedEventArgs e)
        {
            SecondDate = datePickerCalendSecond.Date.ToString(dtfi.ShortDatePattern);
            RefreshDisableEnableFilter(true);
        }

        /// <summary>
        /// Moves a picker that still sits on its minimum date to today before opening it. Changing
        /// Date also raises DateSelected, which fills the entry.
        /// </summary>
        private void ShowPickerConditionInicial_Tapped(object sender, EventArgs e)
        {
            if (DateTime.Equals(datePickerCalendFirst.Date, datePickerCalendFirst.MinimumDate.Date))
                datePickerCalendFirst.Date = DateTime.Now;
            datePickerCalendFirst.Focus();
        }

        private void ShowPickerConditionFinal_Tapped(object sender, EventArgs e)
        {
            if (DateTime.Equals(datePickerCalendSecond.Date, datePickerCalendFirst.MinimumDate.Date))
                datePickerCalendSecond.Date = DateTime.Now;
            datePickerCalendSecond.Focus();
        }

        /// <summary>
        /// Sets both search entries to a text keyboard and restyles the buttons from the current
        /// state.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            entryRequesters.Keyboard = Keyboard.Text;
            entryTipoAtendimento.Keyboard = Keyboard.Text;
            RefreshDisableEnableFilter(null);
        }
        #endregion

        /// <summary>
        /// Sends FilterParams before animating and closing. A tap or swipe on the bar sends
        /// whatever FilterParams holds at that moment; only Apply rebuilds it from the controls
        /// first.
        /// </summary>
        public void CloseSearchFilterPage()
        {
            SenderMessageCenter();
            SlideFilterDown();
            CloseAllModal();
        }

        void SlideFilterDown()
        {
            // Target rectangle at the bottom edge, screen-wide and ALTURA_MINIMA_FRAME tall. The
            // LayoutTo animations are not awaited.
            var xx = new Rectangle(0, SOLRITRADevice.GetScreenHeight(), SOLRITRADevice.GetScreenWidth(), ALTURA_MINIMA_FRAME);

            FrameInfo.LayoutTo(xx, VELOCIDADE_ANIMACAO_FRAME_RESUMO);
            BarSlideDown.LayoutTo(xx, VELOCIDADE_ANIMACAO_FRAME_RESUMO);
        }

        private void BarSlideDown_Tapped(object sender, EventArgs e)
        {
            CloseSearchFilterPage();
        }

        private void BarSlideDown_Swiped(object sender, SwipedEventArgs e)
        {
            CloseSearchFilterPage();
        }

        private void FramePeriodo_Tapped(object sender, EventArgs e)
        {
            PeriodoTapped();
        }

        /// <summary>
        /// Switches to period mode, highlights the period tab, unhighlights the date tab and shows
        /// the end date stack.
        /// </summary>
        void PeriodoTapped()
        {
            LocalDateType = 1;
            SetBtnProperties(framePeriodo, labelPeriodo, (Color)FrameInfo.Resources["TextColorWaterBlue"], (Color)FrameInfo.Resources["TextColorWhite"]);
            SetBtnProperties(frameDate, labelDate, (Color)FrameInfo.Resources["TextColorWhite"], (Color)FrameInfo.Resources["TextColorWaterBlue"]);
            SetVisibleDate();
        }

        private void FrameDate_Tapped(object sender, EventArgs e)
        {
            DateTapped();
        }

        void DateTapped()
        {
            LocalDateType = 0;
            SetBtnProperties(frameDate, labelDate, (Color)FrameInfo.Resources["TextColorWaterBlue"], (Color)FrameInfo.Resources["TextColorWhite"]);
            SetBtnProperties(framePeriodo, labelPeriodo, (Color)FrameInfo.Resources["TextColorWhite"], (Color)FrameInfo.Resources["TextColorWaterBlue"]);
            SetVisibleDate();
        }


        /// <summary>
        /// In single date mode the start label reads as a plain date and the end date stack is
        /// hidden.
        /// </summary>
        private void SetVisibleDate()
        {
            labelDataInicio.Text = LocalDateType == 0 ? AppResource.CrmLabelData : AppResource.CrmLabelDataInicio;
            stackDataFim.IsVisible = LocalDateType != 0;
        }

        private void SetBtnProperties(Frame frm, Label lbl, Color backGround, Color colorText)
        {
            frm.BackgroundColor = backGround;
            lbl.TextColor = colorText;
        }

        private void OnDateSelected(object sender, DateChangedEventArgs args)
        {
            ((DatePicker)sender).TextColor = Xamarin.Forms.Color.FromHex("#737373");
        }

        /// <summary>
        /// Rebuilds the filter from the controls and stays open when nothing is set.
        /// </summary>
        private void BtnApplay_Clicked(object sender, EventArgs e)
        {
            SetFilterValues();

            if (!HasFilter)
                return;

            CloseSearchFilterPage();
        }


        void SenderMessageCenter()
        {
            if (FilterParams == null)
                FilterParams = new SearchFilterParams();

            MessagingCenter.Send(FilterParams, "FilterParams");
        }

        #region Set Parameters filter

        /// <summary>
        /// Starts from a new SearchFilterParams, so values not set below keep that type's defaults;
        /// SecondDate, for instance, is set only for a period.
        /// </summary>
        void SetFilterValues()
        {
            FilterParams = new SearchFilterParams();
            SetFilterDateValues();
            SetFilterRequestersValues();
            SetFilterTipoAtendimentoValues();
            SetFilterStatusValues();
        }

        private void SetFilterDateValues()
        {
            // Parses with the current culture. A failed or empty parse leaves MinValue, and when
            // both are MinValue the date type becomes Nenhuma.
            DateTime.TryParse(firstDate.Text, out DateTime forDate);
            DateTime.TryParse(secondDate.Text, out DateTime forData);
            if (forDate == DateTime.MinValue && forData == DateTime.MinValue)
            {
                FilterParams.FilterDateType = FilterDateType.Nenhuma; return;
            }
            // In single date mode only the first entry is used, even if the second has text.
            if (LocalDateType == 0)
            {
                FilterParams.FilterDateType = FilterDateType.DataEspecifica;
                FilterParams.FirstDate = forDate;
                return;
            }
            if (LocalDateType == 1)
            {
                FilterParams.FilterDateType = FilterDateType.Periodo;
                FilterParams.FirstDate = forDate;
                FilterParams.SecondDate = forData;
            }
        }

        private void SetFilterRequestersValues()
        {
            // Only the chip text is kept for requesters, while attendance types below keep the
            // whole model, including SearchCodes.
            FilterParams.RequesterList = new List<string>();
            foreach (var itm in vmSearch.Items)
            {
                FilterParams.RequesterList.Add(itm.SearchText);
            }
        }

        private void SetFilterTipoAtendimentoValues()
        {
            FilterParams.RequesterListTipoAtendimento = new List<AtendimentoSearchModel>();
            foreach (var itm in vmSearchTipoAtendimento.Items)
            {
                FilterParams.RequesterListTipoAtendimento.Add(itm);
            }
        }

        /// <summary>
        /// Walks the two-level layout built by BindingParamsStatus: every child of stackStatus is
        /// cast to a StackLayout and every grandchild to a CustonButton.
        /// </summary>
        private void SetFilterStatusValues()
        {
            FilterParams.StatusList = new List<string>();

            foreach (var fistStack in stackStatus.Children)
            {
                foreach (CustonButton itm in (fistStack as StackLayout).Children)
                {
                    if (itm.Selected)
                    {
                        FilterParams.StatusList.Add(itm.FilterStatus);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty text is ignored. Otherwise the text becomes a requester chip and the entry is
        /// cleared.
        /// </summary>
        private void EntryRequesters_Completed(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entryRequesters.Text))
                return;

            AddRequesterTipoAtendimento(
                new AtendimentoSearchModel
                {
                    SearchText = entryRequesters.Text
                },
                ContextoStacks.Solicitante
                );

            StackRequestersIsVisible = vmSearch.Items.Count > 0;
        }

        /// <summary>
        /// Forces the buttons on before adding the chip to the list chosen by contextoStack, then
        /// clears that list's entry.
        /// </summary>
        private void AddRequesterTipoAtendimento(AtendimentoSearchModel parameterSearch, ContextoStacks contextoStack)
        {
            RefreshDisableEnableFilter(true);
            if (contextoStack == ContextoStacks.Solicitante)
            {
                vmSearch.AddItemCommand.Execute(parameterSearch);
                entryRequesters.Text = string.Empty;
            }
            else
            {
                vmSearchTipoAtendimento.AddItemCommand.Execute(parameterSearch);
                entryTipoAtendimento.Text = string.Empty;
            }
        }

        /// <summary>
        /// The removed chip model arrives as the tap gesture's parameter.
        /// </summary>
        private void BtnRequester_Clicked(object sender, EventArgs e)
        {
            var btnfilter = (AtendimentoSearchModel)((TappedEventArgs)e).Parameter;

            vmSearch.DeleteItemCommand.Execute(btnfilter);
            StackRequestersIsVisible = vmSearch.Items.Count > 0;
        }

        #region BINDING INICIAL

        /// <summary>
        /// The view models must exist before BindingParams runs, because restoring chips and the
        /// visibility setters both read their Items.
        /// </summary>
        private void InicializePage()
        {
            vmSearch = new AtendimentoSearchVM();
            vmSearchTipoAtendimento = new AtendimentoSearchVM();
            TiposAtendimentos = new TipoAtendimentoViewModelResult();
            requestersCollection.ItemsSource = vmSearch.Items;
            tipoAtendimentoCollection.ItemsSource = vmSearchTipoAtendimento.Items;
            BindingParams();

            page.BindingContext = this;
        }



        /// <summary>
        /// Status buttons are built and preselected before the visibility setters run, because
        /// those setters call RefreshDisableEnableFilter(null), which overwrites StatusList from
        /// the buttons.
        /// </summary>
        private void BindingParams()
        {
            BindingParamsDate();
            BindingParamsRequesters();
            BindingParamsTipoAtendimento();
            BindingParamsStatus();

            StackTipoAtendimentoIsVisible = vmSearchTipoAtendimento.Items.Count > 0;
            StackRequestersIsVisible = vmSearch.Items.Count > 0;
        }

        /// <summary>
        /// Restores a single date only when FirstDate is set, and a period only when both dates are
        /// set; any other combination leaves the date controls empty.
        /// </summary>
        private void BindingParamsDate()
        {
            if (FilterParams == null)
                return;

            if (FilterParams.FilterDateType == FilterDateType.Nenhuma)
                return;

            if (FilterParams.FilterDateType == FilterDateType.DataEspecifica
                && FilterParams.FirstDate != DateTime.MinValue)
            {
                DateTapped();
                FirstDate = FilterParams.FirstDate.Date.ToString(dtfi.ShortDatePattern);
                return;
            }

            if (FilterParams.FilterDateType == FilterDateType.Periodo
                && FilterParams.FirstDate != DateTime.MinValue
                && FilterParams.SecondDate != DateTime.MinValue)
            {
                PeriodoTapped();
                FirstDate = FilterParams.FirstDate.Date.ToString(dtfi.ShortDatePattern);
                SecondDate = FilterParams.SecondDate.Date.ToString(dtfi.ShortDatePattern);
            }
        }

        private void BindingParamsRequesters()
        {
            if (FilterParams == null || FilterParams.RequesterList == null)
                return;

            // Each restored requester passes through AddRequesterTipoAtendimento, which forces the
            // buttons on without touching StatusList.
            FilterParams.RequesterList.ForEach(itm => { AddRequesterTipoAtendimento(new AtendimentoSearchModel { SearchText = itm }, ContextoStacks.Solicitante); });
        }

        private void BindingParamsTipoAtendimento()
        {
            if (FilterParams == null || FilterParams.RequesterListTipoAtendimento == null)
                return;

            // Copies text and codes into new models instead of adding the incoming instances to
            // the view model.
            FilterParams.RequesterListTipoAtendimento.ForEach(itm
                => { AddRequesterTipoAtendimento(
                new AtendimentoSearchModel { SearchText = itm.SearchText, SearchCodes = itm.SearchCodes }, ContextoStacks.TipoAtendimento); });
        }

        /// <summary>
        /// Places the buttons from AtendimentoSearchClass two per horizontal row: the counter runs
        /// 0, 1, 0, 1 and a new row starts at 0. Five buttons give rows of 2, 2 and 1. Buttons
        /// listed in FilterParams.StatusList start out selected.
        /// </summary>
        private void BindingParamsStatus()
        {
            AtendimentoSearchClass classListBtnSearch = new AtendimentoSearchClass();

            int numeroDeBtn = 0;
            StackLayout primeiroStack = new StackLayout();
            foreach(BtnSearch item in classListBtnSearch.Buttons)
            {
                CustonButton localbtn = item.BtnButton;
                localbtn.Clicked += Localbtn_Clicked;
                if(numeroDeBtn == 0)
                {
                    primeiroStack = new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = Color.Transparent,
                        Margin = new Thickness(0,2) };
                    stackStatus.Children.Add(primeiroStack);
                }
                if (FilterParams != null && FilterParams.StatusList != null
                        && FilterParams.StatusList.Exists(s => s == localbtn.FilterStatus))
                {
                    localbtn.SelectButton(item.BackgroundColorSelected, item.TextColorSelected);
                }
                primeiroStack.Children.Add(localbtn);
                numeroDeBtn++;
                if (numeroDeBtn > 1)
                {
                    numeroDeBtn = 0;
                }
            }
        }

        /// <summary>
        /// After a status button is clicked, the button state and StatusList are recomputed.
        /// </summary>
        private void Localbtn_Clicked(object sender, EventArgs e)
        {
            RefreshDisableEnableFilter(null);
        }

        #endregion BINDING INICIAL

        /// <summary>
        /// After the controls are reset, the buttons are forced off; Clear stays styled active only
        /// if HasFilter still finds something.
        /// </summary>
        private void btnClear_Clicked(object sender, EventArgs e)
        {
            FilterParams = new SearchFilterParams();
            ClearControls();
            RefreshDisableEnableFilter(false);
        }

        private void ClearControls()
        {
            FirstDate = string.Empty;
            SecondDate = string.Empty;
            entryRequesters.Text = string.Empty;
            entryTipoAtendimento.Text = string.Empty;
            vmSearchTipoAtendimento.Items.Clear();
            // The status rows are removed and rebuilt from the new, empty FilterParams, so no
            // status stays selected.
            stackStatus.Children.Clear();
            vmSearch.Items.Clear();
            BindingParamsStatus();
            RefreshDisableEnableFilter(null);
            StackRequestersIsVisible = false;
            StackTipoAtendimentoIsVisible = false;
        }

        /// <summary>
        /// Clears the result list on each keystroke. Under 3 characters both the list and the
        /// no-results frame are hidden. Otherwise the search runs after a 500 ms delay, using the
        /// text captured when the event fired.
        /// </summary>
        private async void EntryTipoAtendimento_TextChanged(object sender, TextChangedEventArgs e)
        {
            ListTipoAtendimentos.ItemsSource = new List<TipoAtendimentoGroupViewModel>();

            string textSearch = e.NewTextValue;

            if ((textSearch.Length < 3) || (this.entryTipoAtendimento.Text.Length < 3))
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.FrameSemResultadosPesquisados = false;
                    this.ListTipoAtendimentoVisible = false;
                });
                return;
            }

            await Task.Delay(500).ContinueWith(t => {
                BuscarTipoAtendimentos(textSearch);
            });
        }

        /// <summary>
        /// Runs the text search on a worker thread and waits for it, then updates the list or the
        /// no-results frame on the main thread.
        /// </summary>
        private async void BuscarTipoAtendimentos(string textSearch)
        {
            Task<List<TipoAtendimentoGroupViewModel>> getTipoAtendimentFilter = Task.Run(() =>
            {
                return TiposAtendimentos.GetTipoAtendimentoWithText(textSearch);
            });
            getTipoAtendimentFilter.Wait();
            var resultFilter = getTipoAtendimentFilter.Result;

            Device.BeginInvokeOnMainThread(() => {
                if (resultFilter.Any())
                {
                    this.FrameSemResultadosPesquisados = false;
                    this.ListTipoAtendimentoVisible = ListTipoAtendimentos.IsRefreshing = true;
                    ListTipoAtendimentos.ItemsSource = resultFilter;

                    // Sizes the list to the number of groups found, which here is at least one.
                    AjustarTamanhoListaTipoAtendimentos(resultFilter.Count);

                    this.ListTipoAtendimentos.IsRefreshing = false;
                }
                else
                {
                    this.ListTipoAtendimentoVisible = ListTipoAtendimentos.IsRefreshing = false;
                    this.FrameSemResultadosPesquisados = true;
                }
            });
        }

        /// <summary>
        /// Clearing the entry raises TextChanged with short text, which hides the list. An item
        /// without a name is ignored; otherwise it becomes a type chip carrying its complement as
        /// SearchCodes.
        /// </summary>
        private void ListTipoAtendimentos_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            entryTipoAtendimento.Text = string.Empty;
            ControlarOpacidadeElements(true);
            this.ListTipoAtendimentoVisible = false;

            var tipoAtendimentoSelecionado = e.Item as TipoAtendimentoGroupViewModel;

            if (string.IsNullOrEmpty(tipoAtendimentoSelecionado?.name))
                return;

            AddRequesterTipoAtendimento(
                new AtendimentoSearchModel
                {
                    SearchText = tipoAtendimentoSelecionado.name,
                    SearchCodes = tipoAtendimentoSelecionado.complement
                },
                ContextoStacks.TipoAtendimento);

            StackTipoAtendimentoIsVisible = vmSearchTipoAtendimento.Items.Count > 0;
        }

        private void BtnTipoAtendimento_Clicked(object sender, EventArgs e)
        {
            var btnTipoAtendimento = (AtendimentoSearchModel)((TappedEventArgs)e).Parameter;
            vmSearchTipoAtendimento.DeleteItemCommand.Execute(btnTipoAtendimento);
            StackTipoAtendimentoIsVisible = vmSearchTipoAtendimento.Items.Count > 0;
        }

        /// <summary>
        /// While the type entry has focus, the other containers are disabled and dimmed so the
        /// result list stands out.
        /// </summary>
        private void entryTipoAtendimento_Focused(object sender, FocusEventArgs e)
        {
            ControlarOpacidadeElements(false);
        }

        private void entryTipoAtendimento_Unfocused(object sender, FocusEventArgs e)
        {
            ControlarOpacidadeElements(true);
            this.FrameSemResultadosPesquisados = false;
            this.ListTipoAtendimentoVisible = false;
        }

        private void ControlarOpacidadeElements(bool habilitarDesabilitar)
        {
            this.EnableContainers = habilitarDesabilitar;
            this.OpacityContainers = habilitarDesabilitar ? 1 : 0.2;
        }

        /// <summary>
        /// Heights per result count: 1 gives 55, 2 gives 115, and 3 or more give 165.
        /// </summary>
        private void AjustarTamanhoListaTipoAtendimentos(int numTiposAtendimentos)
        {
            if (numTiposAtendimentos == 1)
            {
                this.TamanhoListaTipoAtendimentos = 55;
                return;
            }

            if (numTiposAtendimentos == 2)
            {
                this.TamanhoListaTipoAtendimentos = 115;
                return;
            }

            this.TamanhoListaTipoAtendimentos = 165;
        }

        private void firstDate_Completed(object sender, EventArgs e)
        {
            ValidarPrimeiraData();
        }
       
        private void firstDate_Unfocused(object sender, FocusEventArgs e)
        {
            ValidarPrimeiraData();
        }

        private void secondDate_Completed(object sender, EventArgs e)
        {
            ValidarSegundaData();
        }

        private void secondDate_Unfocused(object sender, FocusEventArgs e)
        {
            ValidarSegundaData();
        }

        /// <summary>
        /// Checks the text against the culture's short date format ("d"). Empty text passes. Bad
        /// text is cleared and focus is returned on the main thread so the user can retype.
        /// </summary>
        private void ValidarPrimeiraData()
        {
            try
            {
                if (!string.IsNullOrEmpty(firstDate.Text))
                {
                    DateTime.ParseExact(firstDate.Text, "d", dtfi);
                }
            }
            catch (FormatException)
            {
                Device.BeginInvokeOnMainThread(() => {
                    firstDate.Text = string.Empty;
                    firstDate.Focus();
                });
            }
        }

        private void ValidarSegundaData()
        {
            try
            {
                if (!string.IsNullOrEmpty(secondDate.Text))
                {
                    DateTime.ParseExact(secondDate.Text, "d", dtfi);
                }
            }
            catch (FormatException)
            {
                Device.BeginInvokeOnMainThread(() => {
                    secondDate.Text = string.Empty;
                    secondDate.Focus();
                });
            }
        }
    }
}
