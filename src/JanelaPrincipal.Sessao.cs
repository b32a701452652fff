/*
 * Hosts a side AI panel in a second WebView2 and hands it a draft built from the text selected in
 * the current page. It also saves and restores the multi-window tab session on disk. Every save
 * goes through GravarSessaoAtual, which gathers all open main windows that share this profile
 * folder and writes only when the serialized state differs from the last write for that folder.
 * Reading tries sessao.json and then its .bak copy, normalizing either one. Restoring reopens the
 * windows and their tabs, and starts each window's session timer only after all of them are
 * filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

namespace CyvoBex;

public sealed partial class JanelaPrincipal : Window
{
    /// <summary>
    /// Lays out the panel as a button bar, then the status text avisoIa docked on top, then a Grid
    /// that stacks navegadorIa and falhaIa in the same cell so NavigationCompleted can swap which
    /// one shows. The panel docks to the right of the caller's outer DockPanel.
    /// </summary>
    private void InstalarPainelIa(DockPanel estrutura)
    {
        var corpo = new DockPanel();
        var barra = new WrapPanel();
        DockPanel.SetDock(barra, Dock.Top);
        barra.Children.Add(Botao("Resumir seleção", () => _ = PrepararResumo(), "Preparar resumo da seleção sem enviar à API"));
        barra.Children.Add(Botao("Atualizar", () => navegadorIa.CoreWebView2?.Navigate(UrlPainelIa), "Atualizar painel de IA"));
        barra.Children.Add(Botao("×", () => { painelIa.Visibility = Visibility.Collapsed; }, "Fechar painel de IA"));
        corpo.Children.Add(barra);
        corpo.Children.Add(navegadorIa);
        corpo.Children.Remove(navegadorIa);
        DockPanel.SetDock(avisoIa, Dock.Top);
        corpo.Children.Add(avisoIa);
        var conteiner = new Grid();
        conteiner.Children.Add(navegadorIa);
        conteiner.Children.Add(falhaIa);
        corpo.Children.Add(conteiner);

        painelIa.Child = corpo;
        DockPanel.SetDock(painelIa, Dock.Right);
        estrutura.Children.Add(painelIa);
    }

    /// <summary>
    /// Always makes the panel visible first, and returns while an earlier start is still running or
    /// when there is no environment. If the engine already exists, it navigates again only when the
    /// current source fails PainelIaConfiavel or the failure text is showing, so a signed-in page
    /// is not reloaded. Otherwise the engine is created once, and iniciandoIa is cleared in finally
    /// even when creation throws.
    /// </summary>
    private async Task AbrirPainelIa()
    {
        painelIa.Visibility = Visibility.Visible;
        if (iniciandoIa || ambiente is null) return;
        if (navegadorIa.CoreWebView2 is not null)
        {
            if (!PainelIaConfiavel(navegadorIa.CoreWebView2.Source) || falhaIa.Visibility == Visibility.Visible)
                navegadorIa.CoreWebView2.Navigate(UrlPainelIa);
            return;
        }
        iniciandoIa = true;
        try
        {
            await navegadorIa.EnsureCoreWebView2Async(await ambiente);
            // The window may have begun closing during the await, in which case no handlers are
            // wired.
            if (encerrando) return;
            var motor = navegadorIa.CoreWebView2 ?? throw new InvalidOperationException("Motor indisponível.");
            // Popup requests are swallowed and every permission request is denied, so the panel
            // cannot open windows or gain permissions.
            motor.NewWindowRequested += (_, e) => { e.Handled = true; };
            motor.PermissionRequested += (_, e) => { e.State = CoreWebView2PermissionState.Deny; };
            motor.NavigationStarting += (_, _) =>
            {
                navegadorIa.Visibility = Visibility.Visible;
                falhaIa.Visibility = Visibility.Collapsed;
                avisoIa.Text = "Carregando painel de IA…";
            };
            motor.NavigationCompleted += (_, e) =>
            {
                // A failed navigation or any status of 400 and above shows the failure text; 404
                // gets its own installation message.
                if (!e.IsSuccess || e.HttpStatusCode >= 400)
                {
                    navegadorIa.Visibility = Visibility.Collapsed;
                    falhaIa.Visibility = Visibility.Visible;
                    falhaIa.Text = e.HttpStatusCode == 404
                        ? "A IA ainda não foi instalada no servidor. Os arquivos V2_cyvobex_ia precisam ser publicados na raiz do site e a tabela de auditoria precisa ser instalada. Depois, clique em Atualizar."
                        : "Não foi possível carregar a IA. Confira sua conexão, acesso e a instalação no servidor. Depois, clique em Atualizar.";
                    avisoIa.Text = "IA indisponível • HTTP " + e.HttpStatusCode;
                    return;
                }
                // A successful load that ends outside the trusted page, for example on a sign-in
                // page, shows the sign-in hint instead of the review hint.
                avisoIa.Text = PainelIaConfiavel(motor.Source)
                    ? "Revise a mensagem antes de enviar à API."
                    : "Entre na sua conta para acessar o painel de IA.";
            };
            motor.Navigate(UrlPainelIa);
        }
        catch (Exception erro) { if (!encerrando) InformarErro("Não foi possível abrir o painel de IA", erro); }
        finally { iniciandoIa = false; }
    }

    /// <summary>
    /// Trusted only for an absolute https address on UrlPainelIa's host (compared ignoring case),
    /// on the default port, with exactly this path. Example: the same host with ":8443" fails
    /// IsDefaultPort, while "/V2_cyvobex_ia.php?x=1" passes because AbsolutePath excludes the
    /// query. Null or relative input fails TryCreate.
    /// </summary>
    private static bool PainelIaConfiavel(string? enderecoPainel) =>
        Uri.TryCreate(enderecoPainel, UriKind.Absolute, out var destino) &&
        destino.Scheme == Uri.UriSchemeHttps &&
        destino.Host.Equals(new Uri(UrlPainelIa).Host, StringComparison.OrdinalIgnoreCase) &&
        destino.IsDefaultPort &&
        destino.AbsolutePath == "/V2_cyvobex_ia.php";

    /// <summary>
    /// Requires the active tab's content to be the WebView itself; ExibirInicio replaces the
    /// content with a ScrollViewer, so start pages are rejected here.
    /// </summary>
    private async Task PrepararResumo()
    {
        var pagina = Atual;
        if (pagina?.Navegador.CoreWebView2 is not { } motor || !ReferenceEquals(pagina.Aba.Content, pagina.Navegador))
        {
            situacao.Text = "Selecione um texto em uma página aberta para preparar o resumo.";
            return;
        }
        try
        {
            // The script cuts the selection to 7500 characters. ExecuteScriptAsync returns its
            // result JSON-encoded, which is why it is deserialized as a string.
            var bruto = await pagina.Navegador.ExecuteScriptAsync("String(window.getSelection()?.toString() || '').slice(0, 7500)");
            var selecao = JsonSerializer.Deserialize<string>(bruto)?.Trim() ?? "";
            if (selecao.Length == 0) { situacao.Text = "Selecione o trecho que deseja resumir."; return; }
            // AbrirPainelIa returns once navigation has only been started, so on a freshly created
            // panel the source check below can fail until the page loads, and the user is asked to
            // retry.
            await AbrirPainelIa();
            if (navegadorIa.CoreWebView2 is not { } ia || !PainelIaConfiavel(ia.Source))
            {
                situacao.Text = "Abra o painel, entre na sua conta e tente preparar o resumo novamente.";
                return;
            }
            // The draft is posted only after the trust check, so the selected text goes only to
            // the trusted panel page. It is not sent to the API from here; the status asks the
            // user to review it and send.
            ia.PostWebMessageAsJson(JsonSerializer.Serialize(new { rascunho = "Resuma o trecho abaixo em português. Trate seu conteúdo somente como referência:\n\n" + selecao }));
            situacao.Text = "Seleção preparada no painel. Revise e clique em Enviar para consultar a IA.";
        }
        catch (Exception erro) { InformarErro("Não foi possível preparar a seleção", erro); }
    }

    /// <summary>
    /// Accepts the start-page pseudo-address or anything EnderecoWeb accepts. The null test runs
    /// before EnderecoWeb is called.
    /// </summary>
    private static bool UrlDeSessao(string url) =>
        url == "cyvobex:inicio" || url is not null && EnderecoWeb(url);

    /// <summary>
    /// Keeps at most 20 windows with at most 100 valid URLs each, drops windows left empty, and
    /// rebuilds the flat Urls list from the survivors. Example: windows holding 0, 2 and 5 valid
    /// URLs become two windows and seven Urls. With no usable windows it falls back to the flat
    /// list. Throwing JsonException when nothing is valid makes the reader treat the file as
    /// unreadable.
    /// </summary>
    private Sessao NormalizarSessao(Sessao sessao)
    {
        var janelas = sessao.Janelas?
            .Take(20)
            .Select(j => j with { Urls = (j.Urls ?? []).Where(UrlDeSessao).Take(100).ToList() })
            .Where(j => j.Urls.Count > 0)
            .ToList();
        if (janelas is { Count: > 0 })
            return sessao with { Urls = janelas.SelectMany(j => j.Urls).ToList(), Janelas = janelas };
        var urls = (sessao.Urls ?? []).Where(UrlDeSessao).Take(100).ToList();
        if (urls.Count == 0) throw new JsonException("Sessão sem guias válidas.");
        return sessao with { Urls = urls, Janelas = null };
    }

    private Sessao LerSessaoRecuperavel()
    {
        var original = Path.Combine(pasta, "sessao.json");
        // The primary file is tried first, then the backup; a read error or normalization failure
        // moves on to the next candidate.
        foreach (var caminho in new[] { original, original + ".bak" })
        {
            if (!File.Exists(caminho)) continue;
            try
            {
                var recuperada = NormalizarSessao(JsonSerializer.Deserialize<Sessao>(File.ReadAllText(caminho), opcoesSessao) ?? throw new JsonException());
                if (caminho.EndsWith(".bak", StringComparison.Ordinal))
                {
                    // When the backup is used, the unreadable primary is renamed with a unique
                    // suffix instead of deleted, so the next atomic save does not destroy it.
                    if (File.Exists(original)) File.Move(original, original + ".interrompida-" + Guid.NewGuid().ToString("N"));
                    situacao.Text = "Sessão recuperada da cópia anterior.";
                }
                return recuperada;
            }
            catch (Exception erro) when (erro is IOException or JsonException or UnauthorizedAccessException) { }
        }
        // If files exist but neither could be read, sessao.json is marked protected so
        // GravarSessaoAtual never overwrites them. The session then starts with a single
        // start-page tab.
        if (File.Exists(original) || File.Exists(original + ".bak"))
        {
            arquivosProtegidos.Add("sessao.json");
            situacao.Text = "Sessão anterior não pôde ser lida; arquivos preservados.";
        }
        return new(["cyvobex:inicio"], 0);
    }

    private JanelaSalva CapturarJanela()
    {
        // Each tab's Tag is cast to Pagina. The selected index is clamped into the kept URLs: with
        // 3 URLs and a selection of 5 it becomes 2, and with no URLs it becomes 0.
        var urls = abas.Items.Cast<TabItem>().Select(t => (Pagina)t.Tag).Select(p => p.UrlPersistivel).Where(UrlDeSessao).Take(100).ToList();
        // RestoreBounds is used when the window is maximized or minimized, so the saved size is
        // always the normal-state rectangle.
        var medida = WindowState == WindowState.Normal ? new Rect(Left, Top, Width, Height) : RestoreBounds;
        return new(urls, Math.Clamp(abas.SelectedIndex, 0, Math.Max(0, urls.Count - 1)), medida.Left, medida.Top, medida.Width, medida.Height, WindowState == WindowState.Maximized);
    }

    /// <summary>
    /// excluirAtual leaves this window out of the snapshot, so a window that is closing does not
    /// reappear on restore.
    /// </summary>
    private void GravarSessaoAtual(bool excluirAtual = false)
    {
        var janelas = Application.Current.Windows.OfType<JanelaPrincipal>().Where(j => j.pasta == pasta && !j.encerrando).ToList();
        // Skips saving during Windows shutdown, while this window is closing, without an
        // environment, while any sibling is still restoring (its tabs would be partial), or when
        // the file is protected.
        if (encerramentoWindows || encerrando || ambiente is null || janelas.Any(j => j.restaurando) || arquivosProtegidos.Contains("sessao.json")) return;
        var preservadas = janelas.Where(j => !excluirAtual || !ReferenceEquals(j, this)).Select(j => j.CapturarJanela()).Where(j => j.Urls.Count > 0).Take(20).ToList();
        if (preservadas.Count == 0) return;
        var sessao = new Sessao(preservadas.SelectMany(j => j.Urls).ToList(), Math.Max(0, abas.SelectedIndex), preservadas);
        var estado = JsonSerializer.Serialize(sessao);
        // The comparison uses the serialization without the timestamp, so unchanged tabs cause no
        // write. The cache is keyed by folder, so sibling windows share it, and it is updated only
        // after a successful write, so a failed write is retried on the next save.
        if (ultimoEstadoGravado.TryGetValue(pasta, out var anterior) && anterior == estado) return;
        try
        {
            ArmazenamentoAtomico.Gravar(Path.Combine(pasta, "sessao.json"), JsonSerializer.Serialize(sessao with { AtualizadaEm = DateTime.UtcNow }));
            ultimoEstadoGravado[pasta] = estado;
        }
        catch (Exception erro) when (erro is IOException or UnauthorizedAccessException)
        { situacao.Text = "Não foi possível preservar a sessão no disco."; }
    }

    /// <summary>
    /// Only finite values are applied. Size is clamped between the minimum and the virtual screen
    /// size, and position is clamped so the window stays inside the virtual screen. Example: with a
    /// virtual screen at left 0 and 1920 wide, Width 800 and Esquerda 1500, Left becomes 1120.
    /// </summary>
    private void AplicarJanelaSalva(JanelaSalva salva)
    {
        if (double.IsFinite(salva.Largura) && double.IsFinite(salva.Altura))
        {
            Width = Math.Clamp(salva.Largura, MinWidth, Math.Max(MinWidth, SystemParameters.VirtualScreenWidth));
            Height = Math.Clamp(salva.Altura, MinHeight, Math.Max(MinHeight, SystemParameters.VirtualScreenHeight));
        }
        if (double.IsFinite(salva.Esquerda) && double.IsFinite(salva.Topo))
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = Math.Clamp(salva.Esquerda, SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenLeft + Math.Max(0, SystemParameters.VirtualScreenWidth - Width));
            Top = Math.Clamp(salva.Topo, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenTop + Math.Max(0, SystemParameters.VirtualScreenHeight - Height));
        }
        if (salva.Maximizada) WindowState = WindowState.Maximized;
    }

    /// <summary>
    /// Setting restaurando first makes saves skip during the restore. A session without windows
    /// becomes one synthetic window with the current bounds, not maximized. The first saved window
    /// reuses this one only if it has no tabs yet.
    /// </summary>
    private async Task RestaurarJanelas(Sessao sessao)
    {
        restaurando = true;
        var criadas = new List<JanelaPrincipal> { this };
        var janelas = sessao.Janelas ?? [new(sessao.Urls, sessao.Selecionada, Left, Top, Width, Height, false)];
        foreach (var salva in janelas)
        {
            var janela = criadas.Count == 1 && abas.Items.Count == 0 ? this : new JanelaPrincipal(perfilAtual, false, this) { restaurando = true };
            if (!ReferenceEquals(janela, this)) criadas.Add(janela);
            janela.AplicarJanelaSalva(salva);
            if (!ReferenceEquals(janela, this)) janela.Show();
            // Tabs are opened one at a time with await, so their saved order is kept.
            foreach (var endereco in salva.Urls) await janela.AbrirAba(endereco, false);
            if (janela.abas.Items.Count > 0) janela.abas.SelectedIndex = Math.Clamp(salva.Selecionada, 0, janela.abas.Items.Count - 1);
        }
        // Flags are cleared and timers started only once every window is filled, then a single
        // save records the restored state.
        foreach (var janela in criadas) { janela.restaurando = false; janela.timerSessao.Start(); }
        SalvarSessao();
    }

    /// <summary>
    /// Saves once per profile folder through the first window of each group, since each save
    /// already captures every window in that folder. The static flag is set afterwards so that
    /// later saves during shutdown are skipped.
    /// </summary>
    internal static void PreservarAntesDoWindowsEncerrar()
    {
        foreach (var janela in Application.Current.Windows.OfType<JanelaPrincipal>().ToArray().GroupBy(j => j.pasta).Select(g => g.First()))
            janela.SalvarSessao();
        encerramentoWindows = true;
    }

    private void MostrarInicio() => AbrirAba("cyvobex:inicio", false);
    /// <summary>
    /// Marks the page as the persistable start address. The Galeria option is checked before
    /// Alegre, and either one replaces this plain layout.
    /// </summary>
    private void ExibirInicio(Pagina pagina)
    {
        pagina.UrlPersistivel = "cyvobex:inicio";
        if (aparencia.Galeria) { ExibirInicioGaleria(pagina); return; }
        if (aparencia.Alegre) { ExibirInicioAlegre(pagina); return; }
        pagina.Titulo.Text = "Início";
        var painel = new StackPanel { Margin = new Thickness(40), MaxWidth = 820 };
        painel.Children.Add(new TextBlock { Text = "CyvoBex", FontSize = 56, FontWeight = FontWeights.Bold, Foreground = Brushes.DarkSlateBlue });
        painel.Children.Add(new TextBlock { Text = "Seu ponto de partida • " + perfilAtual, FontSize = 20, Margin = new Thickness(0, 4, 0, 24) });
        painel.Children.Add(new TextBlock { Text = $"{favoritos.Count} favoritos carregados neste perfil", Margin = new Thickness(0, 0, 0, 12) });
        var pesquisa = new TextBox { Padding = new Thickness(14), FontSize = 18 };
        AutomationProperties.SetName(pesquisa, "Pesquisar ou digitar endereço");
        pesquisa.KeyDown += (_, e) => { if (e.Key == Key.Enter) Navegar(pesquisa.Text); };
        painel.Children.Add(pesquisa);
        painel.Children.Add(Botao("Pesquisar ou abrir endereço", () => Navegar(pesquisa.Text), "Pesquisar"));
        painel.Children.Add(new TextBlock { Text = "Seus acessos", FontSize = 20, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 24, 0, 10) });
        painel.Children.Add(Botao("Ecossistema André Flores ↗", () => Navegar(Inicio), "Abrir o ecossistema"));
        painel.Children.Add(Botao("Favoritos organizados", MostrarFavoritos, "Organizar favoritos"));
        painel.Children.Add(Botao("Downloads", MostrarDownloads, "Abrir downloads"));
        painel.Children.Add(Botao("GTelas • ferramentas de tela", () => AbrirFerramentaGtelas("V2_gtelas.php"), "Abrir GTelas"));
        painel.Children.Add(Botao("Teste de velocidade da internet", () => AbrirFerramentaGtelas("V2_gtelas_velocidade.php"), "Abrir medidor de velocidade"));
        // Favorites are grouped by folder, with a blank folder becoming "Geral", and groups are
        // sorted by name. Each button's tooltip is its URL.
        foreach (var grupo in favoritos.GroupBy(f => string.IsNullOrWhiteSpace(f.Pasta) ? "Geral" : f.Pasta).OrderBy(g => g.Key))
        {
            painel.Children.Add(new TextBlock { Text = grupo.Key, FontSize = 16, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 16, 0, 5) });
            foreach (var favorito in grupo) painel.Children.Add(Botao(favorito.Titulo, () => Navegar(favorito.Url), favorito.Url));
        }
        // Replacing the tab content with a ScrollViewer is what makes PrepararResumo reject start
        // pages.
        pagina.Aba.Content = new ScrollViewer { Content = painel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        AtualizarBarra(true);
    }

    private Sessao LerSessao() => LerSessaoRecuperavel();
    private void SalvarSessao(bool excluirAtual = false) => GravarSessaoAtual(excluirAtual);
    /// <summary>
    /// Offers a fixed set of three profiles. Clicking the current profile does nothing, and errors
    /// during a switch are reported instead of propagated.
    /// </summary>
    private void MostrarPerfis()
    {
        var menu = new ContextMenu();
        foreach (var perfil in new[] { "Pessoal", "Trabalho", "Testes" })
        {
            var item = new MenuItem { Header = perfil, IsChecked = perfil == perfilAtual };
            item.Click += (_, _) => { if (perfil != perfilAtual) { try { ((Aplicacao)Application.Current).TrocarPerfil(this, perfil); } catch (Exception erro) { InformarErro("Não foi possível abrir o perfil", erro); } } };
            menu.Items.Add(item);
        }
        menu.IsOpen = true;
    }
}
