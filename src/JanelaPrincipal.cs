/*
 * Keeps the window's visual preference (Lite, Alegre or Galeria, plus a motion flag), reads it
 * from and writes it to aparencia.json in the profile folder, and restyles the UI when it changes.
 * AlternarAparencia and AlternarAnimacoes replace the preference, then AplicarAparencia restyles
 * every live registered button, repaints the background, relabels the toolbar toggles and rebuilds
 * start-page tabs, and only then SalvarAparencia persists it. The Alegre start page is built from
 * cards for fixed tools and for favorites grouped by folder. Tab headers are made draggable: a
 * drag dropped outside every tab bar detaches the tab, and ArrastarSobreBarra decides whether a
 * bar accepts a dragged tab.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace CyvoBex;
public sealed partial class JanelaPrincipal : Window
{
    /// <summary>
    /// Treated as immutable: every change builds a new value with a with-expression and assigns it
    /// here.
    /// </summary>
    private PreferenciaVisual aparencia;
    private Button? alternarVisual, alternarAnimacoes;
    /// <summary>
    /// Weak references let buttons dropped from the UI be collected; dead entries are pruned at the
    /// start of AplicarAparencia.
    /// </summary>
    private readonly List<WeakReference<Button>> botoesVisual = [];
    private bool abrindoFerramenta;
    private const string Inicio = "https://www.portal.example/";
    private readonly TabControl abas;
    private readonly TextBox endereco;
    private readonly TextBlock situacao;
    private readonly Button voltarBotao, avancarBotao, recarregarBotao, iaBotao, velocidadeBotao;
    /// <summary>
    /// Profile folder; besides holding aparencia.json, it is compared in ArrastarSobreBarra so tabs
    /// only move between windows of the same profile.
    /// </summary>
    private readonly string pasta;
    private readonly List<Registro> favoritos = [];
    private readonly List<Registro> historico = [];
    private Task<CoreWebView2Environment>? ambiente;
    private bool encerrando;
    private readonly List<AbaFechada> abasFechadas = [];
    private const string UrlPainelIa = "https://www.portal.example/V2_cyvobex_ia.php";
    private readonly Microsoft.Web.WebView2.Wpf.WebView2 navegadorIa;
    private readonly Border painelIa;
    private bool iniciandoIa;
    private readonly TextBlock avisoIa, falhaIa;
    private static bool encerramentoWindows;
    private readonly DispatcherTimer timerSessao;
    private readonly string perfilAtual;
    private bool restaurando;
    private readonly List<CoreWebView2DownloadOperation> downloads = [];
    private Window? janelaDownloads;
    private StackPanel? listaDownloads;
    /// <summary>
    /// File names that failed to load; SalvarAparencia refuses to overwrite any listed here, so an
    /// unreadable or malformed file is left for inspection instead of being replaced.
    /// </summary>
    private readonly HashSet<string> arquivosProtegidos = [];
    private Button? percentualZoom, diminuirZoom, aumentarZoom;
    /// <summary>
    /// A missing file leaves aparencia unchanged; a file holding JSON null yields all flags false,
    /// which is the Lite look with motion off.
    /// </summary>
    private void LerAparencia()
    {
        try
        {
            var arquivo = Path.Combine(pasta, "aparencia.json");
            if (File.Exists(arquivo))
                aparencia = JsonSerializer.Deserialize<PreferenciaVisual>(File.ReadAllText(arquivo)) ?? new(false,false,false);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException)
        {
            arquivosProtegidos.Add("aparencia.json");
        }
    }
    private void SalvarAparencia()
    {
        if (arquivosProtegidos.Contains("aparencia.json"))
        {
            situacao.Text = "Preferência visual não salva: arquivo precisa ser revisado.";
            return;
        }
        var arquivo = Path.Combine(pasta, "aparencia.json");
        // Writing to a .tmp file and then moving it over the target with overwrite means an
        // interrupted write leaves the previous aparencia.json intact rather than truncated.
        var temporario = arquivo + ".tmp";
        try
        {
            File.WriteAllText(temporario, JsonSerializer.Serialize(aparencia));
            File.Move(temporario, arquivo, true);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { situacao.Text = "Não foi possível salvar a aparência."; }
    }
    /// <summary>
    /// Toggling Alegre always clears Galeria, so from Galeria with Alegre false one click lands on
    /// Alegre. The look is applied before saving, so a failed save only shows a status message and
    /// the change still takes effect.
    /// </summary>
    private void AlternarAparencia() { aparencia = aparencia with {Alegre=!aparencia.Alegre,Galeria=false}; AplicarAparencia(); SalvarAparencia(); }
    private void AlternarAnimacoes() { aparencia = aparencia with {Animacoes=!aparencia.Animacoes}; AplicarAparencia(); SalvarAparencia(); }
    private void AplicarAparencia()
    {
        // Iterates a copy after pruning, so the loop does not enumerate the live list.
        botoesVisual.RemoveAll(r => !r.TryGetTarget(out _));
        foreach (var r in botoesVisual.ToArray()) if (r.TryGetTarget(out var b)) EstilizarBotao(b);
        // Galeria takes precedence over Alegre, which takes precedence over Lite, matching the
        // label order in AtualizarControlesVisual.
        Background = Pincel(aparencia.Galeria ? "#F8FAFC" : aparencia.Alegre ? "#EEF2FF" : "#F5F8FC");
        AtualizarControlesVisual();
        // Only tabs whose content is a ScrollViewer, meaning a start page, are rebuilt; tabs
        // showing web content keep their content.
        foreach (TabItem aba in abas.Items) if (aba.Content is ScrollViewer) ExibirInicio((Pagina)aba.Tag);
    }
    private void AtualizarControlesVisual()
    {
        // The toggle buttons may not exist yet when this runs, so it does nothing until both are
        // assigned.
        if (alternarVisual is null || alternarAnimacoes is null) return;
        alternarVisual.Content = "Layouts • " + (aparencia.Galeria ? "Galeria" : aparencia.Alegre ? "Alegre" : "Lite");
        alternarAnimacoes.Content = aparencia.Animacoes ? "Movimento: ligado" : "Movimento: desligado";
        // The motion toggle is shown only in the styled modes, Alegre or Galeria.
        alternarAnimacoes.Visibility = aparencia.Alegre || aparencia.Galeria ? Visibility.Visible : Visibility.Collapsed;
    }
    private static SolidColorBrush Pincel(string cor) => new((Color)ColorConverter.ConvertFromString(cor));
    private void EstilizarBotao(Button botao)
    {
        // Clearing the animation first lets the fade-in started in Card release Opacity, so the
        // local value is cleared and the style's opacity triggers are not left under a
        // running animation.
        botao.BeginAnimation(UIElement.OpacityProperty, null);
        botao.ClearValue(UIElement.OpacityProperty);
        // A Galeria icon keeps its text label in Tag; restoring that text first means each restyle
        // starts from the plain label, whatever the previous mode was.
        if (botao.Content is FrameworkElement imagem && imagem.Tag is string alternativo) botao.Content = alternativo;
        // In Lite the custom style is removed and the button falls back to the default look.
        if (!aparencia.Alegre && !aparencia.Galeria) { botao.ClearValue(FrameworkElement.StyleProperty); return; }
        // Only labels that IconeBarra maps to an icon are swapped. IA keeps a visible text next to
        // its icon; others show the icon alone, and Tag carries the label back for the next
        // restyle.
        if (aparencia.Galeria && botao.Content is string etiquetaGaleria && IconeBarra(etiquetaGaleria) is { } tipoGaleria)
        {
            if (etiquetaGaleria == "IA")
            {
                var conteudo = new StackPanel { Orientation = Orientation.Horizontal, Tag = etiquetaGaleria };
                conteudo.Children.Add(new Image { Source = DesenhoIcone(tipoGaleria, "#6D45C2"), Width = 19, Height = 19, Margin = new Thickness(0,0,6,0) });
                conteudo.Children.Add(new TextBlock { Text = "IA", FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center, Foreground = Pincel("#5943BE") });
                botao.Content = conteudo;
            }
            else botao.Content = new Image { Source = DesenhoIcone(tipoGaleria, "#475569"), Width = 19, Height = 19, Tag = etiquetaGaleria };
        }
        // The palette index is a running sum of the automation name's characters modulo the
        // palette length, so a given name always gets the same color. With "AB" and 5 colors:
        // (0+65)%5=0, then (0+66)%5=1, giving index 1; an empty name gives 0.
        int indice = AutomationProperties.GetName(botao).Aggregate(0, (soma, caractere) => unchecked((soma + caractere) % CoresVisual.Length));
        var estilo = new Style(typeof(Button));
        estilo.Setters.Add(new Setter(Control.BackgroundProperty, aparencia.Galeria ? Brushes.White : Pincel(CoresVisual[indice])));
        estilo.Setters.Add(new Setter(Control.ForegroundProperty, aparencia.Galeria ? Pincel("#24334C") : Brushes.White)); estilo.Setters.Add(new Setter(Control.BorderBrushProperty, aparencia.Galeria ? Pincel("#E2E8F0") : Brushes.Transparent)); estilo.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(2)));
        estilo.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(12,8,12,8))); estilo.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(3)));
        estilo.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.SemiBold)); estilo.Setters.Add(new Setter(Control.CursorProperty, System.Windows.Input.Cursors.Hand));
        // The replacement template is a rounded Border bound to the button's own Background,
        // BorderBrush, BorderThickness and Padding, so the setters above and any local values show
        // through it, with the content centered.
        var modelo = new FrameworkElementFactory(typeof(Border));
        modelo.SetValue(Border.CornerRadiusProperty, new CornerRadius(10));
        modelo.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding("Background") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
        modelo.SetBinding(Border.BorderBrushProperty, new System.Windows.Data.Binding("BorderBrush") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
        modelo.SetBinding(Border.BorderThicknessProperty, new System.Windows.Data.Binding("BorderThickness") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
        modelo.SetBinding(Border.PaddingProperty, new System.Windows.Data.Binding("Padding") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
        var conteudoFactory = new FrameworkElementFactory(typeof(ContentPresenter));
        conteudoFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center); conteudoFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        modelo.AppendChild(conteudoFactory);
        estilo.Setters.Add(new Setter(Control.TemplateProperty, new ControlTemplate(typeof(Button)) { VisualTree = modelo }));
        // The triggers give keyboard focus a black border, hover 0.88 opacity and disabled 0.45
        // opacity; these only apply when Opacity has no local value.
        var foco = new Trigger { Property = UIElement.IsKeyboardFocusedProperty, Value = true }; foco.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
        estilo.Triggers.Add(foco);
        var passagem = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true }; passagem.Setters.Add(new Setter(UIElement.OpacityProperty, 0.88)); estilo.Triggers.Add(passagem);
        var desabilitado = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
        desabilitado.Setters.Add(new Setter(UIElement.OpacityProperty, 0.45)); estilo.Triggers.Add(desabilitado);
        botao.Style = estilo;
    }
    private Button Card(string icone, string titulo, string detalhe, Action acao)
    {
        var botao = Botao(titulo, acao, titulo);
        // A local Background outranks a style setter, so cards keep their icon color under Alegre
        // styling. Any icon not listed, such as the favorites' "↗", gets the last color.
        botao.Background = Pincel(icone switch { "🌐" => "#0F766E", "⭐" => "#6D28D9", "📥" => "#92400E", "✦" => "#1D4ED8", _ => "#BE185D" });
        botao.Width = 240; botao.MinHeight = 135; botao.Margin = new(0,0,12,12); botao.HorizontalContentAlignment = HorizontalAlignment.Left;
        var conteudo = new StackPanel { Width = 202 };
        conteudo.Children.Add(new TextBlock { Text = icone, FontSize = 28 }); conteudo.Children.Add(new TextBlock { Text = titulo, FontSize = 17, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new(0,6,0,5) }); conteudo.Children.Add(new TextBlock { Text = detalhe, FontSize = 12, TextWrapping = TextWrapping.Wrap });
        botao.Content = conteudo;
        // The fade runs only when both the preference and the system's client-area animation
        // setting allow it. FillBehavior.Stop returns Opacity to its base value afterwards, and
        // since Loaded can fire again when the button re-enters the tree, the fade can replay.
        if (aparencia.Animacoes && SystemParameters.ClientAreaAnimation) botao.Loaded += (_,_) => botao.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0,1,TimeSpan.FromMilliseconds(220)) { FillBehavior = FillBehavior.Stop });
        return botao;
    }
    private void ExibirInicioAlegre(Pagina pagina)
    {
        pagina.Titulo.Text = "Início";
        var conteudo = new StackPanel { Margin=new(32), MaxWidth=1050 };
        conteudo.Children.Add(new TextBlock { Text="CyvoBex ✨", FontSize=48, FontWeight=FontWeights.Bold, Foreground=Pincel("#6D28D9") });
        conteudo.Children.Add(new TextBlock { Text="Seu mundo em um clique • " + perfilAtual, FontSize=21, Foreground=Pincel("#334155"), Margin=new(0,6,0,12) });
        conteudo.Children.Add(new TextBlock { Text=$"★ {favoritos.Count} favoritos neste perfil • Aparência Alegre", Foreground=Pincel("#475569"), Margin=new(0,0,0,18) });
        var pesquisa = new TextBox { Padding=new(14), FontSize=18, MinWidth=100 };
        AutomationProperties.SetName(pesquisa, "Pesquisar no Google ou digitar endereço");
        // Enter passes the raw box text to Navegar, exactly as the search button does.
        pesquisa.KeyDown += (_,e) => { if (e.Key == System.Windows.Input.Key.Enter) Navegar(pesquisa.Text); };
        // The button is docked right and added before the text box, so the text box, as the last
        // child, fills the remaining width.
        var busca = new DockPanel(); var botaoBusca = Botao("🔎 Pesquisar", () => Navegar(pesquisa.Text), "Pesquisar no Google ou abrir endereço"); DockPanel.SetDock(botaoBusca, Dock.Right); busca.Children.Add(botaoBusca); busca.Children.Add(pesquisa); conteudo.Children.Add(busca);
        conteudo.Children.Add(new TextBlock { Text="Explore seus acessos", FontSize=22, FontWeight=FontWeights.Bold, Margin=new(0,24,0,14) });
        var cards = new WrapPanel();
        cards.Children.Add(Card("🌐","Ecossistema Vértice","Projetos, serviços e novidades", () => Navegar(Inicio)));
        cards.Children.Add(Card("⭐","Favoritos","Seus links, do seu jeito", MostrarFavoritos));
        cards.Children.Add(Card("📥","Downloads","Acompanhe seus arquivos", MostrarDownloads));
        cards.Children.Add(Card("✦","Inteligência artificial","GPT, Gemini e Grok", () => AbrirPainelIa()));
        cards.Children.Add(Card("▣","GTelas","Telas e testes para equipamentos", () => AbrirFerramentaGtelas("V2_gtelas.php")));
        cards.Children.Add(Card("↕","Velocidade da internet","Download, upload, ping e estabilidade", () => AbrirFerramentaGtelas("V2_gtelas_velocidade.php")));
        conteudo.Children.Add(cards);
        // Blank or whitespace-only folder names are grouped under "Geral"; groups are sorted by
        // name and favorites within a group keep their list order.
        foreach (var grupo in favoritos.GroupBy((Registro f) => string.IsNullOrWhiteSpace(f.Pasta) ? "Geral" : f.Pasta).OrderBy(g => g.Key))
        {
            conteudo.Children.Add(new TextBlock { Text="📂 " + grupo.Key, FontSize=19, FontWeight=FontWeights.Bold, Margin=new(0,16,0,12) });
            // Each foreach iteration has its own favorito variable, so every card opens its own
            // URL.
            var lista = new WrapPanel(); foreach (var favorito in grupo) lista.Children.Add(Card("↗", favorito.Titulo, "Abrir favorito", () => Navegar(favorito.Url)));
            conteudo.Children.Add(lista);
        }
        // Setting a ScrollViewer as content is what marks this tab as a start page for
        // AplicarAparencia and for the drag check in PrepararCabecalho.
        var aba = pagina.Aba; aba.Content = new ScrollViewer { Content = conteudo, VerticalScrollBarVisibility=ScrollBarVisibility.Auto, HorizontalScrollBarVisibility=ScrollBarVisibility.Disabled, Background=Pincel("#F3F0FF") };
        AtualizarBarra(true);
    }
    private void PrepararCabecalho(Pagina pagina)
    {
        // pagina.Titulo is reused, and an element can have only one parent, so the old header is
        // emptied before the title is added to the new one.
        if (pagina.Aba.Header is StackPanel antigo) antigo.Children.Clear();
        // The transparent background makes the whole header hit-testable, so presses between
        // children still start a drag.
        var cabecalho = new StackPanel { Orientation = Orientation.Horizontal, Background = Brushes.Transparent };
        cabecalho.Children.Add(pagina.Titulo); cabecalho.Children.Add(Botao("×", () => pagina.Dona.FecharAba(pagina), "Fechar aba"));
        cabecalho.ContextMenu = CriarMenuAba(pagina);
        pagina.Aba.Header = cabecalho;
        Point inicio = default; bool pressionado = false;
        cabecalho.PreviewMouseLeftButtonDown += (_,e) =>
        {
            // Walks up from the pressed element; if a Button such as the close button lies between
            // it and the header, no drag is armed.
            for (DependencyObject? origem = e.OriginalSource as DependencyObject; origem is not null && origem != cabecalho; origem = System.Windows.Media.VisualTreeHelper.GetParent(origem))
                if (origem is Button) return;
            inicio = e.GetPosition(cabecalho); pressionado = true;
        };
        cabecalho.PreviewMouseLeftButtonUp += (_,_) => pressionado = false;
        cabecalho.PreviewMouseMove += (c,e) =>
        {
            // && binds tighter than ||, so the last test blocks dragging only when the tab is
            // neither a start page nor backed by an initialized CoreWebView2.
            if (!pressionado || e.LeftButton != MouseButtonState.Pressed || pagina.Fechada || pagina.Aba.Content is not ScrollViewer && pagina.Navegador.CoreWebView2 is null) return;
            var ponto = e.GetPosition(cabecalho);
            // The drag starts only once the cursor moves at least the system minimum distance on
            // either axis.
            if (Math.Abs(ponto.X - inicio.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(ponto.Y - inicio.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            // Disarming here means one press starts at most one drag; localTela is then refreshed
            // during the drag to the latest cursor position in screen coordinates.
            pressionado = false; bool cancelado = false; var localTela = PointToScreen(Mouse.GetPosition(this));
            void AoContinuar(object _, QueryContinueDragEventArgs evento)
            {
                localTela = PointToScreen(Mouse.GetPosition(this));
                if (evento.EscapePressed || evento.Action == DragAction.Cancel) cancelado = true;
            }
            cabecalho.QueryContinueDrag += AoContinuar;
            try
            {
                // DoDragDrop blocks until the drag ends. If no target accepted it, Escape or
                // cancel was not used, the tab is still open and the release point is outside
                // every tab bar, the tab is passed to SepararAba at that point.
                var efeito = DragDrop.DoDragDrop(cabecalho, new DataObject(typeof(GuiaArrastada), new GuiaArrastada(pagina)), DragDropEffects.Move);
                if (efeito == DragDropEffects.None && !cancelado && !pagina.Fechada && !DentroDeUmaBarra(localTela)) SepararAba(pagina, localTela);
            }
            finally { cabecalho.QueryContinueDrag -= AoContinuar; }
        };
    }
    /// <summary>
    /// Null when the tab control's template has no element with that name.
    /// </summary>
    private FrameworkElement? BarraGuias => abas.Template.FindName("PART_BarraAbas", abas) as FrameworkElement;
    private static bool DentroDeUmaBarra(Point tela)
    {
        foreach (var janela in System.Windows.Application.Current.Windows.OfType<JanelaPrincipal>())
        {
            // Hidden or minimized windows are skipped, so their bars never count as drop zones.
            if (!janela.IsVisible || janela.WindowState == WindowState.Minimized) continue;
            if (janela.BarraGuias is not { } barra) continue;
            // Both corners are converted to screen coordinates so the rectangle can be compared
            // with the screen point directly.
            var inicio = barra.PointToScreen(new Point()); var fim = barra.PointToScreen(new Point(barra.ActualWidth, barra.ActualHeight));
            if (new Rect(inicio, fim).Contains(tela)) return true;
        }
        return false;
    }
    private void ArrastarSobreBarra(object sender, DragEventArgs e)
    {
        var guia = e.Data.GetData(typeof(GuiaArrastada)) as GuiaArrastada;
        // Move is accepted only for an open dragged tab from the same profile folder, and from
        // another window only while this one has fewer than 30 tabs. For example, a window with 30
        // tabs still lets its own tabs be reordered but refuses tabs from other windows.
        e.Effects = guia is not null && !guia.Pagina.Fechada && guia.Pagina.Dona.pasta == pasta && (guia.Pagina.Dona == this || abas.Items.Count < 30) ? DragDropEffects.Move : DragDropEffects.None;
        e.Handled = true;
    }
}
