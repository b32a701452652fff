/*
 * Handles dragging tabs within a window, into another window of the same profile folder, or out
 * into a new window, using a custom tab strip template whose drop handlers feed TransferirAba.
 * TransferirAba is the single point that moves a page: it updates the page's owner, saves the
 * destination session and closes a source window once its last tab leaves. The file also opens the
 * GTelas tool after probing the public site and then a local server. It builds frozen vector icons
 * and illustrations. It shows a modal layout gallery whose buttons write the chosen layout into
 * aparencia, apply it and save it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;

namespace CyvoBex;

public sealed partial class JanelaPrincipal : Window
{
    // #11 Arrastar abas entre janelas do mesmo perfil
    private void SoltarNaBarra(object sender, DragEventArgs e)
    {
        // The drop is accepted only when the data is a GuiaArrastada, its page is still open and
        // its owner window shares this window's pasta; otherwise the method returns without
        // setting Effects or Handled.
        if (e.Data.GetData(typeof(GuiaArrastada)) is not GuiaArrastada arrastada || arrastada.Pagina.Fechada || arrastada.Pagina.Dona.pasta != pasta) return;
        // The pointer is converted to screen coordinates so it can be compared with each tab's
        // centre, which is also measured in screen coordinates.
        var tela = ((Visual)(FrameworkElement)sender).PointToScreen(e.GetPosition((IInputElement)sender));
        // Default target is the end of the strip, used when the pointer lies right of every tab's
        // centre.
        int posicao = abas.Items.Count;
        for (int i = 0; i < abas.Items.Count; i++)
        {
            // The first tab whose horizontal centre is right of the pointer gives the insertion
            // index; with centres at 100, 200 and 300 and a drop at x=150, posicao becomes 1.
            var guia = (TabItem)abas.Items[i]; var centro = guia.PointToScreen(new Point(guia.ActualWidth / 2, 0));
            if (tela.X < centro.X) { posicao = i; break; }
        }
        // Removing the tab first shifts later indexes down by one. With tabs [A,B,C] and A dropped
        // between B and C, posicao goes from 2 to 1, giving [B,A,C].
        if (arrastada.Pagina.Dona == this && abas.Items.IndexOf(arrastada.Pagina.Aba) < posicao) posicao--;
        TransferirAba(arrastada.Pagina, this, posicao);
        e.Effects = DragDropEffects.Move; e.Handled = true;
    }
    private JanelaPrincipal SepararAba(Pagina pagina, Point tela)
    {
        var origem = pagina.Dona;
        // PointToScreen works in device pixels while Left and Top use device-independent units, so
        // the point is converted when a composition target exists and used as is otherwise.
        var source = PresentationSource.FromVisual(origem); var compositor = source?.CompositionTarget; if (compositor is not null) tela = compositor.TransformFromDevice.Transform(tela);
        // The new window copies the source's profile and size and is placed about 90 units left
        // and 70 above the pointer, but never beyond the virtual screen's left or top edge.
        var nova = new JanelaPrincipal(origem.perfilAtual, false, origem) { Width = origem.Width, Height = origem.Height, WindowStartupLocation = WindowStartupLocation.Manual, Left = Math.Max(SystemParameters.VirtualScreenLeft, tela.X - 90), Top = Math.Max(SystemParameters.VirtualScreenTop, tela.Y - 70) };
        // The window is shown before the tab is moved in at index 0, then activated and returned.
        nova.Show(); TransferirAba(pagina, nova, 0); nova.Activate(); return nova;
    }
    private void TransferirAba(Pagina pagina, JanelaPrincipal destino, int posicao)
    {
        var origem = pagina.Dona;
        // Closed pages and pages from another pasta are ignored, and a different destination
        // already holding 30 or more tabs refuses the tab silently.
        if (pagina.Fechada || origem.pasta != destino.pasta || (origem != destino && destino.abas.Items.Count >= 30)) return;
        // Within the same window only the order changes, so ownership, session and source window
        // stay untouched.
        if (origem == destino) { PosicionarAba(pagina, posicao); return; }
        // The TabItem is removed from the source first because a WPF element cannot sit in two
        // logical parents at once.
        origem.abas.Items.Remove(pagina.Aba);
        pagina.Dona = destino; destino.PrepararCabecalho(pagina);
        // Clamping keeps the index valid; a requested index of 30 in a window with 4 tabs inserts
        // at 4.
        destino.abas.Items.Insert(Math.Clamp(posicao, 0, destino.abas.Items.Count), pagina.Aba); destino.abas.SelectedItem = pagina.Aba;
        // A page whose content is a ScrollViewer is passed to the destination's ExibirInicio after
        // the move.
        if (pagina.Aba.Content is ScrollViewer) destino.ExibirInicio(pagina);
        destino.AtualizarBarra(true); destino.SalvarSessao(false);
        // A source window left with no tabs is closed; otherwise its strip is refreshed.
        if (origem.abas.Items.Count == 0) origem.Close(); else origem.AtualizarBarra(true);
    }

    // #1 Barra de abas integrada
    private void InstalarBarraAbas()
    {
        var nova = Botao("+", () => AbrirAba("cyvobex:inicio", false), "Nova aba — Ctrl+T"); nova.Width = 40; nova.Height = 36; nova.Padding = new Thickness(5); nova.VerticalAlignment = VerticalAlignment.Center;
        // The TabControl template is built in code: a DockPanel with a horizontally scrolling tab
        // strip docked on top and the selected page filling the rest.
        var template = new FrameworkElementFactory(typeof(DockPanel));
        template.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
        // PART_BarraAbas names the strip; PART_SelectedContentHost below uses the TabControl's
        // standard part name for the content area.
        var barra = new FrameworkElementFactory(typeof(ScrollViewer)) { Name = "PART_BarraAbas" };
        barra.SetValue(BackgroundProperty, Brushes.Transparent);
        barra.SetValue(AllowDropProperty, true); barra.AddHandler(DragOverEvent, new DragEventHandler(ArrastarSobreBarra)); barra.AddHandler(DropEvent, new DragEventHandler(SoltarNaBarra)); // #11
        barra.SetValue(DockPanel.DockProperty, Dock.Top);
        barra.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
        // Vertical scrolling is disabled so the strip only ever scrolls sideways.
        barra.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
        var zonaAbas = new FrameworkElementFactory(typeof(StackPanel)); zonaAbas.SetValue(Panel.BackgroundProperty, Brushes.Transparent); zonaAbas.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
        // IsItemsHost makes this TabPanel the panel that holds the TabItems.
        var host = new FrameworkElementFactory(typeof(TabPanel)); host.SetValue(Panel.IsItemsHostProperty, true); zonaAbas.AppendChild(host);
        // The single "+" button is bound as content after the tab panel, so it follows the last
        // tab and scrolls with the strip.
        var acoes = new FrameworkElementFactory(typeof(ContentControl)); acoes.SetBinding(ContentProperty, new Binding { Source = nova }); zonaAbas.AppendChild(acoes);
        barra.AppendChild(zonaAbas); template.AppendChild(barra);
        var conteudo = new FrameworkElementFactory(typeof(ContentPresenter)) { Name = "PART_SelectedContentHost" };
        // ContentSource "SelectedContent" makes the presenter show whatever tab is selected.
        conteudo.SetValue(ContentPresenter.ContentSourceProperty, "SelectedContent"); template.AppendChild(conteudo);
        abas.Template = new ControlTemplate(typeof(TabControl)) { VisualTree = template };
    }

    // #10 GTelas – acesso nativo
    private async Task AbrirFerramentaGtelas(string arquivo)
    {
        // Only the two listed file names are opened, and the flag blocks a second call while a
        // probe is still running.
        if (abrindoFerramenta || arquivo is not ("V2_gtelas.php" or "V2_gtelas_velocidade.php")) return;
        abrindoFerramenta = true;
        try
        {
            situacao.Text = "Verificando ferramenta GTelas…";
            // The 5-second timeout covers each availability probe, so the worst case is about 10
            // seconds before the message appears.
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
            var publico = Inicio + arquivo;
            // The public address is tried first; the local server on port 8789 is used only when
            // the public one is unavailable.
            if (await Disponivel(publico, http)) { await AbrirAba(publico, false); return; }
            var local = "http://127.0.0.1:8789/" + arquivo;
            if (await Disponivel(local, http)) { await AbrirAba(local, false); situacao.Text = "GTelas local • este medidor não mede a internet do provedor."; return; }
            MessageBox.Show(this, "A ferramenta GTelas ainda não está disponível no servidor público e não há prévia local ativa neste PC. Publique os arquivos PHP, JS e CSS do GTelas na raiz do site. Nenhum teste foi iniciado.", "GTelas indisponível", MessageBoxButton.OK, MessageBoxImage.Information); situacao.Text = "GTelas: publicação/servidor pendente.";
        }
        finally { abrindoFerramenta = false; }
    }

    // ===== #11 Identidade visual: barra dedicada + ilustrações suaves =====
    private static string? IconeBarra(string texto) => texto switch
    {
        "←" => "M19,12 H5 M11,5 L4,12 11,19", "→" => "M5,12 H19 M13,5 L20,12 13,19", "↻" => "M19,8 A8,8 0 1 0 20,15 M19,3 V9 H13",
        "⌂" => "M3,11 L12,3 21,11 M6,9 V21 H18 V9 M10,21 V14 H14 V21", "☆" => "M12,2 L15,9 23,10 17,15 19,23 12,19 5,23 7,15 1,10 9,9 Z",
        "☰" => "M4,6 H20 M4,12 H20 M4,18 H20", "↓" => "M12,3 V16 M6,10 L12,16 18,10 M4,17 V21 H20 V17",
        "IA" => "M10,3 L12,9 18,11 12,13 10,19 8,13 2,11 8,9 Z M19,2 V6 M17,4 H21 M20,16 V22 M17,19 H23",
        "+" => "M12,4 V20 M4,12 H20", "×" => "M6,6 L18,18 M18,6 L6,18", _ => null };

    /// <summary>
    /// The path data from IconeBarra is drawn as a rounded stroke, 1.8 wide and unfilled, in a
    /// 24x24 box.
    /// </summary>
    private static DrawingImage DesenhoIcone(string caminho, string cor = "#475569")
    {
        var grupo = new DrawingGroup();
        // A transparent 24x24 rectangle fixes the drawing's bounds, so every icon scales the same
        // regardless of how far its path reaches.
        grupo.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 24, 24))));
        grupo.Children.Add(new GeometryDrawing(null, new Pen(Pincel(cor), 1.8) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round, LineJoin = PenLineJoin.Round }, Geometry.Parse(caminho)));
        // Freezing makes the image immutable, so it can be shared across elements and threads.
        var imagem = new DrawingImage(grupo); imagem.Freeze(); return imagem;
    }

    // ===== #7 Galeria de Layouts com fundo ornamentado =====
    private static DrawingImage Ilustracao(string tipo)
    {
        var grupo = new DrawingGroup();
        // The gradient always starts from the same dark blue and ends in a colour picked by tipo
        // at a 25-degree angle; "ecossistema" and unknown types get the last colour.
        var fundo = new LinearGradientBrush(Pincel("#182D63").Color, Pincel(tipo == "ia" ? "#793DD4" : tipo == "favoritos" ? "#AA4C85" : tipo == "downloads" ? "#157E98" : "#286F91").Color, 25);
        grupo.Children.Add(new GeometryDrawing(fundo, null, new RectangleGeometry(new Rect(0, 0, 300, 160), 18, 18)));
        // Each row's four numbers are passed to Bola in order, drawing two faint white circles
        // behind the scene.
        foreach (var nuvem in new double[][] { [260, 25, 66, .06], [35, 150, 80, .05] }) Bola(nuvem[0], nuvem[1], nuvem[2], "#FFFFFF", nuvem[3], grupo);
        foreach (var estrela in new[] { new Point(28, 30), new Point(78, 48), new Point(243, 122), new Point(270, 72), new Point(203, 25) }) Bola(estrela.X, estrela.Y, 2, "#FFFFFF", .65, grupo);
        // Any tipo other than the three named cases, including "ia", draws the IA scene.
        switch (tipo)
        {
            case "ecossistema":
                Bola(150, 80, 48, "#52D7CF", 1, grupo); Papel("M124,40 L147,44 153,58 140,68 150,81 139,95 119,91 109,72 Z", "#1D678B", 1, grupo);
                Papel("M175,55 L193,67 193,85 179,86 173,103 158,123 151,104 159,87 154,74 Z", "#1D678B", 1, grupo);
                Linha("M90,98 C80,122 190,133 216,58", "#E6F7FF", 4, grupo); Bola(211, 65, 8, "#FFC873", 1, grupo);
                break;
            case "favoritos":
                Papel("M102,42 L187,42 196,52 196,133 102,133 Z", "#D8B1EF", .6, grupo); Papel("M90,31 L174,31 184,41 184,123 90,123 Z", "#FFF2DC", 1, grupo);
                Papel("M137,45 L146,65 169,68 152,83 157,106 137,94 117,106 122,83 105,68 128,65 Z", "#F1A34C", 1, grupo); Linha("M207,37 L207,53 M199,45 H215", "#FFCFA7", 3, grupo);
                break;
            case "downloads":
                Papel("M91,54 L128,54 140,67 211,67 211,127 91,127 Z", "#73D7DB", 1, grupo); Papel("M88,78 L211,78 198,132 77,132 Z", "#B3F1E8", 1, grupo);
                Papel("M135,26 H162 V59 H180 L149,91 118,59 H135 Z", "#FFFFFF", 1, grupo); Linha("M100,143 H202", "#38A4B1", 3, grupo);
                break;
            default: // IA
                Linha("M107,64 H78 V42 M192,65 H222 V43 M109,108 H81 V130 M191,108 H220 V130", "#B5A8FF", 4, grupo);
                Bola(78, 39, 5, "#6AE5E4", 1, grupo); Bola(222, 39, 5, "#6AE5E4", 1, grupo); Bola(81, 133, 5, "#6AE5E4", 1, grupo); Bola(220, 133, 5, "#6AE5E4", 1, grupo);
                Papel("M126,36 H174 Q194,36 194,56 V111 Q194,131 174,131 H126 Q106,131 106,111 V56 Q106,36 126,36 Z", "#E2DEFF", 1, grupo);
                Papel("M126,52 H174 Q179,52 179,59 V98 Q179,107 170,107 H130 Q121,107 121,98 V59 Q121,52 126,52 Z", "#463D94", 1, grupo);
                Bola(137, 76, 6, "#75F1D8", 1, grupo); Bola(163, 76, 6, "#75F1D8", 1, grupo); Linha("M137,94 H163", "#BBAAFF", 3, grupo); Linha("M150,35 V22", "#E2DEFF", 3, grupo); Bola(150, 18, 5, "#6AE5E4", 1, grupo);
                break;
        }
        var imagem = new DrawingImage(grupo); imagem.Freeze(); return imagem;
    }

    private Button CardGaleria(string arte, string titulo, string descricao, Action acao, double largura = 244)
    {
        var card = Botao(titulo, acao, titulo);
        card.Width = largura; card.Margin = new Thickness(0, 0, 14, 14); card.Padding = new Thickness(0);
        card.Background = Brushes.White; card.Foreground = Pincel("#24334C");
        // The inner panel is 6 units narrower than the card, and the image adds 7-unit side
        // margins inside it.
        var caixa = new StackPanel { Width = largura - 6 };
        caixa.Children.Add(new Image { Source = Ilustracao(arte), Height = 125, Stretch = Stretch.UniformToFill, Margin = new Thickness(7, 7, 7, 0) });
        var texto = new StackPanel { Margin = new Thickness(15, 12, 15, 15) };
        texto.Children.Add(new TextBlock { Text = titulo, FontSize = 16, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap });
        texto.Children.Add(new TextBlock { Text = descricao, FontSize = 12, Foreground = Pincel("#64748B"), TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 5, 0, 0) });
        caixa.Children.Add(texto); card.Content = caixa;
        // The fade-in runs only when both the app setting and the system's client-area animations
        // are on. FillBehavior.Stop releases the animated value afterwards, returning opacity to
        // its base value.
        if (aparencia.Animacoes && SystemParameters.ClientAreaAnimation)
            card.Loaded += (_, _) => card.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(220)) { FillBehavior = FillBehavior.Stop });
        return card;
    }

    private void EscolherLayout(string nome)
    {
        // The with-expression copies the record with both flags recomputed, so at most one is true
        // and "Lite" clears both.
        aparencia = aparencia with { Alegre = nome == "Alegre", Galeria = nome == "Galeria" };
        AplicarAparencia(); SalvarAparencia();
    }

    /// <summary>
    /// ShowDialog blocks until a layout is chosen or the window is closed.
    /// </summary>
    private void MostrarGaleriaLayouts() => CriarGaleriaLayouts().ShowDialog();

    private Window CriarGaleriaLayouts()
    {
        var janela = new Window
        {
            Title = "CyvoBex • Galeria de layouts", Owner = this, Width = 850, Height = 390, MinWidth = 600,
            WindowStartupLocation = WindowStartupLocation.CenterOwner, Background = Pincel("#F8FAFC")
        };
        var raiz = new StackPanel { Margin = new Thickness(24) };
        raiz.Children.Add(new TextBlock { Text = "Escolha o seu CyvoBex", FontSize = 26, FontWeight = FontWeights.Bold });
        raiz.Children.Add(new TextBlock { Text = "Três estilos. Seus favoritos e abas continuam com você.", Margin = new Thickness(0, 7, 0, 20), Foreground = Pincel("#64748B") });
        var painel = new WrapPanel();
        foreach (var nome in new[] { "Lite", "Alegre", "Galeria" })
        {
            // Each foreach iteration has its own nome, so every button applies its own layout
            // before closing the dialog.
            var botao = Botao(nome, () => { EscolherLayout(nome); janela.Close(); }, "Escolher layout " + nome);
            botao.Width = 242; botao.Padding = new Thickness(8); botao.Margin = new Thickness(0, 0, 12, 12);
            botao.Background = Brushes.White; botao.Foreground = Pincel("#24334C");
            var caixa = new StackPanel();
            caixa.Children.Add(PreviaLayout(nome));
            caixa.Children.Add(new TextBlock { Text = nome, FontSize = 18, FontWeight = FontWeights.Bold, Margin = new Thickness(5, 10, 5, 5) });
            caixa.Children.Add(new TextBlock { Text = nome == "Lite" ? "Simples e leve" : nome == "Alegre" ? "Cores vivas e cards" : "Ilustrações e ícones", Margin = new Thickness(5, 0, 5, 8), Foreground = Pincel("#64748B") });
            botao.Content = caixa; painel.Children.Add(botao);
        }
        raiz.Children.Add(painel);
        janela.Content = new ScrollViewer { Content = raiz, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        return janela;
    }

    private static FrameworkElement PreviaLayout(string nome)
    {
        // Only the Alegre preview gets the lilac background.
        var caixa = new StackPanel { Width = 216, Height = 105, Background = Pincel(nome == "Alegre" ? "#F3F0FF" : "#F8FAFC") };
        caixa.Children.Add(new TextBlock { Text = "CyvoBex", FontSize = 18, FontWeight = FontWeights.Bold, Margin = new Thickness(8, 4, 0, 4), Foreground = Pincel("#5240A0") });
        // Lite previews as three plain bars, Alegre as three coloured tiles and Galeria as three
        // small copies of the illustrations.
        if (nome == "Lite")
        {
            for (int i = 0; i < 3; i++) caixa.Children.Add(new Border { Height = 12, Background = Pincel("#DFE7F1"), Margin = new Thickness(8, 3, 8, 0) });
        }
        else
        {
            var fileira = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(6, 0, 0, 0) };
            foreach (var tipo in new[] { "ecossistema", "favoritos", "ia" })
            {
                if (nome == "Galeria") fileira.Children.Add(new Image { Source = Ilustracao(tipo), Width = 64, Height = 57, Margin = new Thickness(2) });
                else fileira.Children.Add(new Border { Width = 62, Height = 55, CornerRadius = new CornerRadius(6), Margin = new Thickness(3), Background = Pincel(tipo == "ia" ? "#1D4ED8" : tipo == "favoritos" ? "#6D28D9" : "#0F766E") });
            }
            caixa.Children.Add(fileira);
        }
        return caixa;
    }
}
