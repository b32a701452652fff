/*
 * Manages the window's tabs. Each tab pairs a tab header with a WebView2 control, and engine
 * events keep the address bar, status text, saved session, history and downloads in step. AbrirAba
 * opens a tab: it awaits the shared environment and then subscribes the handlers. FecharAba closes
 * one: it records the tab for reopening, disposes the control and saves the session. Only http and
 * https addresses are loaded, persisted or recorded, and "cyvobex:inicio" stands for the internal
 * start page. History and favorites are kept as JSON files in the data folder, and a file that
 * failed to load is never written back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Clipboard = System.Windows.Clipboard;
using Cursors = System.Windows.Input.Cursors;
using FileDialog = Microsoft.Win32.FileDialog;
using DragEventArgs = System.Windows.DragEventArgs;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using DragDropEffects = System.Windows.DragDropEffects;

namespace CyvoBex;

public sealed partial class JanelaPrincipal : Window
{
    /// <summary>
    /// Returns the new tab, or null when the window is closing, the environment is missing, the tab
    /// was closed during an await, or setup threw. The tab is added and selected before any await,
    /// so it shows at once. The start page returns early and never creates an engine. With
    /// janelaSolicitada the engine is not navigated, because the caller hands this CoreWebView2 to
    /// a site's new-window request.
    /// </summary>
    private async Task<Pagina?> AbrirAba(string url, bool janelaSolicitada = false)
    {
        if (encerrando || ambiente is null) return null;
        // Only addresses accepted by UrlDeSessao are persisted as given; anything else is saved as
        // the start page.
        var pagina = new Pagina { Dona = this, UrlPersistivel = UrlDeSessao(url) ? url : "cyvobex:inicio" };
        PrepararCabecalho(pagina);
        pagina.Aba.Tag = pagina;
        pagina.Aba.Content = pagina.Navegador;
        abas.Items.Add(pagina.Aba);
        abas.SelectedItem = pagina.Aba;
        if (url == "cyvobex:inicio") { ExibirInicio(pagina); SalvarSessao(); return pagina; }
        try
        {
            var env = await ambiente;
            // The tab can be closed or the window shut down while awaiting, so the state is
            // rechecked after each await before touching the control.
            if (pagina.Fechada || encerrando) return null;
            await pagina.Navegador.EnsureCoreWebView2Async(env);
            pagina.Navegador.ZoomFactorChanged += (_, _) => pagina.Dona.AtualizarZoom();
            pagina.Dona.AtualizarZoom();
            if (pagina.Fechada || encerrando) return null;
            var motor = pagina.Navegador.CoreWebView2;
            motor.DocumentTitleChanged += (_, _) => { pagina.Titulo.Text = string.IsNullOrWhiteSpace(motor.DocumentTitle) ? "CyvoBex" : motor.DocumentTitle; pagina.Dona.AtualizarBarra(); };
            // The persisted address changes only for http/https sources, so about:blank does not
            // replace the last real address.
            motor.SourceChanged += (_, _) => { if (EnderecoWeb(motor.Source)) pagina.UrlPersistivel = motor.Source; pagina.Dona.AtualizarBarra(); pagina.Dona.SalvarSessao(); };
            motor.HistoryChanged += (_, _) => pagina.Dona.AtualizarBarra();
            motor.NavigationStarting += (_, e) =>
            {
                // Non-web navigations are cancelled. The one exception is about:blank in a tab
                // created for a site's window request.
                if (!EnderecoWeb(e.Uri) && !(janelaSolicitada && e.Uri == "about:blank")) { e.Cancel = true; pagina.Dona.situacao.Text = "Endereço bloqueado: use HTTP ou HTTPS."; return; }
                if (EnderecoWeb(e.Uri)) { pagina.UrlPersistivel = e.Uri; pagina.Dona.SalvarSessao(); }
                // Status text is shown only when this tab is the selected one.
                if (pagina.Dona.Atual == pagina) pagina.Dona.situacao.Text = "Carregando…";
            };
            motor.NavigationCompleted += (_, e) =>
            {
                if (pagina.Fechada) return;
                var janela = pagina.Dona;
                if (janela.Atual == pagina) janela.situacao.Text = e.IsSuccess ? "Página carregada" : $"Falha ao carregar: {e.WebErrorStatus}";
                if (e.IsSuccess && EnderecoWeb(motor.Source))
                {
                    // Newest entries go first. The list is then cut back to 500: with 503 entries,
                    // the 3 at the end (the oldest) are removed.
                    janela.historico.Insert(0, new(motor.DocumentTitle, motor.Source, DateTime.Now, "Geral"));
                    if (janela.historico.Count > 500) janela.historico.RemoveRange(500, janela.historico.Count - 500);
                    janela.Salvar("historico.json", janela.historico);
                }
                janela.AtualizarBarra();
            };
            motor.NewWindowRequested += async (_, e) =>
            {
                // Handled is set first, so the engine opens no window of its own even when the
                // request is blocked below.
                e.Handled = true;
                var dona = pagina.Dona;
                if (dona.abas.Items.Count >= 30 || (!EnderecoWeb(e.Uri) && e.Uri != "about:blank"))
                {
                    dona.situacao.Text = "Nova janela bloqueada: limite de abas ou endereço não suportado.";
                    return;
                }
                // The deferral keeps the request pending across the await until NewWindow is
                // assigned. Completing it in finally releases the request on every path, and a
                // COMException here means the engine has already dropped the request.
                var adiamento = e.GetDeferral();
                try
                {
                    var aba = await dona.AbrirAba(e.Uri, true);
                    if (aba is not null && !aba.Fechada && !dona.encerrando) e.NewWindow = aba.Navegador.CoreWebView2;
                }
                catch (Exception) { dona.situacao.Text = "Não foi possível abrir a aba solicitada pelo site."; }
                finally
                {
                    try { adiamento.Complete(); }
                    catch (COMException) { dona.situacao.Text = "A solicitação de nova aba foi encerrada pelo motor."; }
                }
            };
            motor.PermissionRequested += (_, e) =>
            {
                // The answer is not stored in the profile, so the site has to ask again on later
                // requests.
                e.SavesInProfile = false;
                var tipo = e.PermissionKind switch
                {
                    CoreWebView2PermissionKind.Camera => "acesso à câmera",
                    CoreWebView2PermissionKind.Microphone => "acesso ao microfone",
                    CoreWebView2PermissionKind.Geolocation => "acesso à localização",
                    CoreWebView2PermissionKind.Notifications => "exibição de notificações",
                    CoreWebView2PermissionKind.ClipboardRead => "leitura da área de transferência",
                    _ => "uma permissão adicional do navegador"
                };
                var permitir = MessageBox.Show(pagina.Dona, $"O site {e.Uri} solicita {tipo}.\nPermitir nesta ocasião?", "Permissão do site", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                e.State = permitir ? CoreWebView2PermissionState.Allow : CoreWebView2PermissionState.Deny;
            };
            motor.DownloadStarting += (_, e) =>
            {
                // The dialog suggests the file name from the engine's proposed path. Dismissing it
                // cancels the download, while Handled hides the engine's own download UI and the
                // operation is tracked by RegistrarDownload.
                var caixa = new Microsoft.Win32.SaveFileDialog { FileName = Path.GetFileName(e.ResultFilePath), Title = "Salvar download" };
                if (caixa.ShowDialog(pagina.Dona) != true) { e.Cancel = true; return; }
                e.ResultFilePath = caixa.FileName;
                e.Handled = true;
                pagina.Dona.RegistrarDownload(e.DownloadOperation);
            };
            motor.ProcessFailed += (_, _) => pagina.Dona.situacao.Text = "O processo desta página falhou. Feche a aba e abra novamente.";
            // Site-requested tabs skip this call; the opener's content arrives through the
            // NewWindow handoff.
            if (!janelaSolicitada) motor.Navigate(url);
            return pagina;
        }
        catch (Exception erro) { if (!pagina.Fechada && !encerrando) InformarErro("Não foi possível abrir a aba. Confira o Runtime WebView2", erro); return null; }
    }

    /// <summary>
    /// True only for absolute URIs with the http or https scheme. Null, relative or malformed input
    /// returns false.
    /// </summary>
    private static bool EnderecoWeb(string? valor) => Uri.TryCreate(valor, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);

    private void Navegar(string entrada)
    {
        var entrada2 = entrada.Trim();
        if (entrada2.Length == 0) return;
        string destino;
        if (EnderecoWeb(entrada2)) destino = entrada2;
        else if (entrada2.Contains("://") || entrada2.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)
            || entrada2.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || entrada2.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        { situacao.Text = "Use um endereço HTTP ou HTTPS."; return; }
        else if (!entrada2.Any(char.IsWhiteSpace) && (entrada2.Contains('.') || entrada2.StartsWith("localhost", StringComparison.OrdinalIgnoreCase)) && EnderecoWeb("https://" + entrada2))
            destino = "https://" + entrada2;
        else destino = "https://www.google.com/search?q=" + Uri.EscapeDataString(entrada2);
        var pagina = Atual;
        // If no tab exists, or the current tab shows the start page instead of the browser
        // control, a new tab is opened rather than navigating in place.
        if (pagina is null || pagina.Aba.Content != pagina.Navegador) _ = AbrirAba(destino);
        else
        {
            var motor = pagina.Navegador.CoreWebView2;
            if (motor is null) { situacao.Text = "Aguarde a inicialização da aba."; return; }
            // The persisted address and the session are saved before navigating, so the target is
            // kept even if loading fails.
            try { pagina.UrlPersistivel = destino; SalvarSessao(); motor.Navigate(destino); Keyboard.ClearFocus(); pagina.Navegador.Focus(); }
            catch (Exception erro) { InformarErro("Endereço inválido", erro); }
        }
    }

    private void AtualizarBarra(bool forcar = false)
    {
        AtualizarZoom();
        var pagina = Atual;
        if (pagina is null) return;
        // The address text is not overwritten while the user is typing in the box, unless forcar
        // is set.
        if (forcar || !endereco.IsKeyboardFocusWithin) endereco.Text = pagina.Navegador.Source?.AbsoluteUri ?? "";
        voltarBotao.IsEnabled = pagina.Navegador.CanGoBack;
        avancarBotao.IsEnabled = pagina.Navegador.CanGoForward;
        Title = $"{pagina.Titulo.Text} — CyvoBex {Versao} • {perfilAtual}";
    }

    /// <summary>
    /// The Fechada flag makes repeated calls do nothing. The tab is recorded before removal so its
    /// index is still available, and closing the last tab opens a start page unless the window is
    /// shutting down.
    /// </summary>
    private void FecharAba(Pagina pagina)
    {
        if (pagina.Fechada) return;
        RegistrarAbaFechada(pagina);
        pagina.Fechada = true; abas.Items.Remove(pagina.Aba); pagina.Navegador.Dispose();
        if (abas.Items.Count == 0 && !encerrando) _ = AbrirAba("cyvobex:inicio");
        SalvarSessao();
    }

    private void Favoritar()
    {
        var navegador = Atual?.Navegador.CoreWebView2;
        if (navegador is null || !EnderecoWeb(navegador.Source)) return;
        // Duplicates are found by exact string comparison of the URL.
        if (favoritos.All(f => f.Url != navegador.Source))
        {
            // A null result from EditarFavorito adds nothing and leaves the file untouched.
            var informado = EditarFavorito(navegador.DocumentTitle, "Geral");
            if (informado is null) return;
            favoritos.Add(new(informado.Value.Item1, navegador.Source, DateTime.Now, informado.Value.Item2));
            Salvar("favoritos.json", favoritos); situacao.Text = "Favorito adicionado.";
        }
        else situacao.Text = "Esta página já está nos favoritos.";
    }

    /// <summary>
    /// The menu is rebuilt on each call, so it reflects the current lists. Because history is
    /// stored newest first, Take(30) shows the 30 most recent entries.
    /// </summary>
    private void MostrarMenu()
    {
        var menu = new ContextMenu();
        var itensFavoritos = new MenuItem { Header = "Favoritos" };
        foreach (var item in favoritos)
        {
            var opcao = new MenuItem { Header = item.Titulo, ToolTip = item.Url };
            opcao.Click += (_, _) => Navegar(item.Url);
            itensFavoritos.Items.Add(opcao);
        }
        if (favoritos.Count == 0) itensFavoritos.Items.Add(new MenuItem { Header = "Nenhum favorito", IsEnabled = false });
        var itensHistorico = new MenuItem { Header = "Histórico recente" };
        foreach (var item in historico.Take(30))
        {
            var opcao = new MenuItem { Header = $"{item.Data:dd/MM HH:mm} • {item.Titulo}", ToolTip = item.Url };
            opcao.Click += (_, _) => Navegar(item.Url);
            itensHistorico.Items.Add(opcao);
        }
        menu.Items.Add(itensFavoritos); menu.Items.Add(itensHistorico);
        var organizar = new MenuItem { Header = "Organizar favoritos" };
        organizar.Click += (_, _) => MostrarFavoritos();
        menu.Items.Add(organizar);
        var limpar = new MenuItem { Header = "Limpar lista de histórico" };
        // Only the history list and its file are cleared; the browser's stored site data is left
        // alone.
        limpar.Click += (_, _) => { if (MessageBox.Show(this, "Limpar a lista de histórico? Os cookies e dados dos sites serão mantidos.", "CyvoBex", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return; historico.Clear(); Salvar("historico.json", historico); };
        menu.Items.Add(limpar);
        menu.IsOpen = true;
    }

    private void Atalhos(object _, KeyEventArgs e)
    {
        // The zoom shortcuts return early. Ctrl+Shift+T is tested before plain Ctrl+T, because the
        // plain test would also match. Keys that match nothing return without being marked
        // handled.
        var ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
        if (ctrl && e.Key is Key.Add or Key.OemPlus) { AlterarZoom(.1, false); e.Handled = true; return; }
        if (ctrl && e.Key is Key.Subtract or Key.OemMinus) { AlterarZoom(-.1, false); e.Handled = true; return; }
        if (ctrl && e.Key is Key.D0 or Key.NumPad0) { AlterarZoom(0, true); e.Handled = true; return; }
        if (ctrl && e.Key == Key.L) { endereco.Focus(); endereco.SelectAll(); }
        else if (ctrl && e.Key == Key.T && (Keyboard.Modifiers & ModifierKeys.Shift) != 0) _ = ReabrirAbaFechada();
        else if (ctrl && e.Key == Key.T) _ = AbrirAba("cyvobex:inicio");
        else if (ctrl && e.Key == Key.W && Atual is { } pagina) FecharAba(pagina);
        else if (e.Key == Key.F5) Atual?.Navegador.CoreWebView2?.Reload();
        else return;
        e.Handled = true;
    }

    private void Ler(string arquivo, List<Registro> registros)
    {
        var caminho = Path.Combine(pasta, arquivo);
        if (!File.Exists(caminho)) return;
        // Property names are matched without regard to case, and a null document counts as empty.
        // Entries that are null or have no web URL are dropped. On a read failure the file name is
        // added to arquivosProtegidos, which stops Salvar from overwriting it.
        try { registros.AddRange((JsonSerializer.Deserialize<List<Registro>>(File.ReadAllText(caminho), new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? []).Where(r => r is not null && EnderecoWeb(r.Url))); }
        catch (Exception exc) when (exc is IOException or JsonException or UnauthorizedAccessException) { arquivosProtegidos.Add(arquivo); situacao.Text = $"Não foi possível ler {arquivo}. O arquivo foi preservado."; }
    }

    private void Salvar(string arquivo, List<Registro> registros)
    {
        if (arquivosProtegidos.Contains(arquivo)) return;
        // The data is written to a .tmp file and then moved over the target, so a failed write
        // leaves the previous file intact.
        try { var caminho = Path.Combine(pasta, arquivo); File.WriteAllText(caminho + ".tmp", JsonSerializer.Serialize(registros)); File.Move(caminho + ".tmp", caminho, true); }
        catch (Exception exc) when (exc is IOException or UnauthorizedAccessException) { situacao.Text = "Não foi possível salvar os dados locais."; }
    }

    private void InformarErro(string mensagem, Exception erro) { situacao.Text = mensagem; MessageBox.Show(this, $"{mensagem}.\n\n{erro.Message}", "CyvoBex", MessageBoxButton.OK, MessageBoxImage.Warning); }

    /// <summary>
    /// A tab whose content is a ScrollViewer is the start page. Otherwise the source is returned
    /// only when it is a web address, and null means there is nothing to restore or duplicate.
    /// </summary>
    private string? EnderecoAba(Pagina pagina)
    {
        if (pagina.Aba.Content is ScrollViewer) return "cyvobex:inicio";
        var origem = pagina.Navegador.Source?.AbsoluteUri ?? "";
        return EnderecoWeb(origem) ? origem : null;
    }

    private ContextMenu CriarMenuAba(Pagina pagina)
    {
        var menu = new ContextMenu();
        AtualizarMenuAba(menu, pagina);
        // The items are rebuilt each time the menu opens, so their enabled states match the
        // current tab count and engine state.
        menu.Opened += (_, _) => AtualizarMenuAba(menu, pagina);
        return menu;
    }

    private void AtualizarMenuAba(ContextMenu menu, Pagina pagina)
    {
        menu.Items.Clear();
        void Opcao(string titulo, Action acao, bool ativo = true, string atalho = "")
        {
            var item = new MenuItem { Header = titulo, IsEnabled = ativo, InputGestureText = atalho };
            item.Click += (_, _) => acao();
            menu.Items.Add(item);
        }
        // Each entry's enabled state is worked out when the menu is built. The actions re-read the
        // tab when clicked.
        Opcao("Nova guia", () => _ = AbrirAba("cyvobex:inicio"), abas.Items.Count < 30, "Ctrl+T");
        Opcao("Duplicar guia", () => _ = DuplicarAba(pagina), EnderecoAba(pagina) is not null && abas.Items.Count < 30);
        Opcao("Mover para nova janela", () => MoverParaNovaJanela(pagina), pagina.Aba.Content is ScrollViewer || pagina.Navegador.CoreWebView2 is not null);
        Opcao("Recarregar guia", () => { if (pagina.Aba.Content is not ScrollViewer) pagina.Navegador.Reload(); }, pagina.Aba.Content is ScrollViewer || pagina.Navegador.CoreWebView2 is not null, "F5");
        var audio = pagina.Navegador.CoreWebView2;
        // The label follows the mute state at build time, and the click toggles whatever state the
        // engine has at that moment.
        Opcao(audio?.IsMuted == true ? "Ativar som da guia" : "Silenciar guia", () => { if (pagina.Navegador.CoreWebView2 is { } motor) motor.IsMuted = !motor.IsMuted; }, audio is not null);
        Opcao("Adicionar aos favoritos", () => AdicionarFavoritoAba(pagina), EnderecoAba(pagina) is { } endereco && EnderecoWeb(endereco));
        menu.Items.Add(new Separator());
        Opcao("Fechar guia", () => FecharAba(pagina), atalho: "Ctrl+W");
        Opcao("Fechar outras guias", () => FecharOutrasAbas(pagina), abas.Items.Count > 1);
        // Enabled only when at least one tab lies to the right of this one.
        Opcao("Fechar guias à direita", () => FecharOutrasAbas(pagina, true), abas.Items.IndexOf(pagina.Aba) < abas.Items.Count - 1);
        menu.Items.Add(new Separator());
        Opcao("Reabrir guia fechada", () => _ = ReabrirAbaFechada(), abasFechadas.Count > 0 && abas.Items.Count < 30, "Ctrl+Shift+T");
    }

    private async Task DuplicarAba(Pagina origem)
    {
        var endereco = EnderecoAba(origem);
        if (origem.Fechada || endereco is null || abas.Items.Count >= 30) return;
        var nova = await AbrirAba(endereco);
        if (nova is null || nova.Fechada || origem.Fechada) return;
        // The index of the original tab is read after the await, because tabs may have moved or
        // closed in the meantime.
        PosicionarAba(nova, abas.Items.IndexOf(origem.Aba) + 1);
    }

    private void PosicionarAba(Pagina pagina, int posicao)
    {
        abas.Items.Remove(pagina.Aba);
        // The position is clamped because the stored index can exceed the current count. For
        // example, 7 with 3 remaining tabs becomes 3, which is the end.
        abas.Items.Insert(Math.Clamp(posicao, 0, abas.Items.Count), pagina.Aba);
        abas.SelectedItem = pagina.Aba; SalvarSessao();
    }

    private void FecharOutrasAbas(Pagina manter, bool somenteDireita = false)
    {
        if (manter.Fechada) return;
        var indice = abas.Items.IndexOf(manter.Aba);
        // The tabs to close are copied into an array first, because FecharAba removes items from
        // the collection being read. The kept tab is selected before the others close.
        var fechar = abas.Items.Cast<TabItem>().Skip(somenteDireita ? indice + 1 : 0).Select(t => (Pagina)t.Tag!).Where(p => p != manter).ToArray();
        abas.SelectedItem = manter.Aba;
        foreach (var pagina in fechar) FecharAba(pagina);
    }

    private void RegistrarAbaFechada(Pagina pagina)
    {
        // Nothing is recorded during shutdown or for tabs without a restorable address.
        if (encerrando || EnderecoAba(pagina) is not { } endereco) return;
        abasFechadas.Add(new(endereco, abas.Items.IndexOf(pagina.Aba)));
        // Only the 20 most recent closures are kept; the oldest is dropped first.
        if (abasFechadas.Count > 20) abasFechadas.RemoveAt(0);
    }

    private async Task ReabrirAbaFechada()
    {
        if (abasFechadas.Count == 0 || abas.Items.Count >= 30) return;
        // The most recently closed tab is reopened first.
        var fechada = abasFechadas[^1];
        abasFechadas.RemoveAt(abasFechadas.Count - 1);
        var nova = await AbrirAba(fechada.Url);
        // If the tab could not be reopened, the entry is put back so it can be tried again.
        if (nova is not null && !nova.Fechada) PosicionarAba(nova, fechada.Posicao);
        else abasFechadas.Add(fechada);
    }
}
