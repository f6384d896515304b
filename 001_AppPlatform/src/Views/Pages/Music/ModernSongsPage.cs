/*
 * Implements a song picker: a searchable list with a bottom tab bar that shows the chosen songs,
 * the whole library, artists or playlists, and lets the user toggle songs into a shared list of
 * song ids. PickSongs fills that list, loads the first view, then waits on a TaskCompletionSource
 * that Done completes with the ids. Tapping an artist, album or playlist row opens a
 * NestedModernSongsPage whose rootSongsPage points back at the first page, so every level reads
 * and writes the same SelectedSongs and Done completes the root's task. Rows bind
 * SongWithSelectedStatus wrappers so each row's checked state travels with its item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Commands.Navigation;
using App.Platform.Forms.Controls;
using App.Platform.Forms.Helpers;
using App.Platform.Ioc;
using App.Platform.Media.Audio;
using App.Platform.Services;
using App.Platform.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;
using ListView = App.Platform.Forms.Controls.ListView;
using SearchBar = App.Platform.Forms.Controls.SearchBar;

namespace App.Platform.Forms.Pages.Music
{
    /// <summary>
    /// Row template used by every tab; it renders whichever model type it is bound to and sends
    /// taps either to toggling a song or to opening a nested page.
    /// </summary>
    public class ModernSongCell : ViewCell
    {
        protected Label TitleLabel;
        protected Label ArtistLabel;
        protected ImageButton SelectionButton;
        /// <summary>
        /// Set only in OnModelUpdated for song wrappers; the tap command reads it, so a song row
        /// must have been bound before it is tapped.
        /// </summary>
        private SongWithSelectedStatus songWithSelectedStatus;
        /// <summary>
        /// The page whose SelectedSongs this cell edits; the ItemTemplate passes rootSongsPage, so
        /// cells on nested pages update the root's list.
        /// </summary>
        private ModernSongsPage rootSongsPage;

        public ModernSongCell(ModernSongsPage page)
        {
            this.TitleLabel = new Label()
            {
                StyleClass = new string[]
                {
                    "ModernSongCellStackLayoutStackLayoutLabelTitle"
                },
                ClassId = "Title",
            };
            this.ArtistLabel = new Label()
            {
                StyleClass = new string[]
                {
                    "ModernSongCellStackLayoutStackLayoutLabelArtist"
                },
                ClassId = "Artist"
            };
            this.SelectionButton = new ImageButton()
            {
                ClassId = "Selection"
            };

            this.rootSongsPage = page;
            // The artist label sits above the title inside the inner stack, and the selection
            // button is that stack's sibling.
            this.View = new StackLayout()
            {
                StyleClass = new string[] {"ModernSongCellStackLayout"},
                Children =
                {
                    new StackLayout()
                    {
                        StyleClass = new string[]{"ModernSongCellStackLayoutStackLayout"},
                        Children =
                        {
                            this.ArtistLabel,
                            this.TitleLabel
                        }
                    },
                    this.SelectionButton
                }
            };

            // One command serves both the whole-row tap and the button, so either path toggles the
            // same state once per tap.
            Command selectCommand = new Command(
                (object sender) =>
                {
                    if (this.Model is SongWithSelectedStatus)
                    {
                        // Flips the wrapper flag, then mirrors it into the button style, ClassId
                        // and the shared id list; e.g. tapping an unselected song sets Selected to
                        // true, applies the selected button style, sets ClassId to "Selected" and
                        // appends the song's Id to SelectedSongs.
                        this.songWithSelectedStatus.Selected = !this.songWithSelectedStatus.Selected;
                        if (this.songWithSelectedStatus.Selected)
                        {
                            NavigableElementHelper.SetStyleClass(this.SelectionButton, new string[]{"ModernSongCellSelectedButtonSelection"});
                            this.ClassId = "Selected";
                            this.rootSongsPage.SelectedSongs.Add(this.songWithSelectedStatus.Song.Id);
                        }
                        else
                        {
                            NavigableElementHelper.SetStyleClass(this.SelectionButton, new string[]{"ModernSongCellButtonSelection"});
                            this.ClassId = "";
                            this.rootSongsPage.SelectedSongs.Remove(this.songWithSelectedStatus.Song.Id);
                        }
                    }
                    else if (this.Model is Artist)
                    {
                        // Artist, album and playlist rows have a hidden button, so only the row
                        // tap reaches these drill-down branches.
                        PushNestedPage(new ModernSongsPageIntent()
                        {
                            Artist = this.Model as Artist
                        });
                    }
                    else if (this.Model is Album)
                    {
                        PushNestedPage(new ModernSongsPageIntent()
                        {
                            Album = this.Model as Album
                        });
                    }
                    else if (this.Model is Playlist)
                    {
                        PushNestedPage(new ModernSongsPageIntent()
                        {
                            Playlist = this.Model as Playlist
                        });
                    }
                }
            );
           
            this.View.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = selectCommand 
            });
            this.SelectionButton.Command = selectCommand;
        }

        /// <summary>
        /// Builds a nested page tied to the root page and runs a navigation command on the root
        /// page's Navigation with the intent that names the item to open.
        /// </summary>
        protected void PushNestedPage(ModernSongsPageIntent intent)
        {
            new NavigationCommand<ModernSongsPageIntent, ModernSongsPage>(this.rootSongsPage.Navigation,new NestedModernSongsPage(rootSongsPage), true)
            {
                DoNotCachePage = false
            }.Execute(intent);
        }
        /// <summary>
        /// Runs when the cell is bound to a model: songs show title and artist in upper case with a
        /// visible button styled from their flag, while artists, albums and playlists show only an
        /// upper-cased title and hide the button.
        /// </summary>
        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            if(model is SongWithSelectedStatus)
            {
                this.songWithSelectedStatus = model as SongWithSelectedStatus;
                this.TitleLabel.Text = this.songWithSelectedStatus.Song.Title.ToUpper();
                this.ArtistLabel.Text =  this.songWithSelectedStatus.Song.Artist.ToUpper();
                this.SelectionButton.IsVisible = true;
                // ClassId and button style are set from the wrapper's flag on every bind, so the
                // row reflects the item rather than whatever this cell showed before.
                this.ClassId = this.songWithSelectedStatus.Selected ? "Selected" : "";
                NavigableElementHelper.SetStyleClass(this.SelectionButton, new string[]{this.songWithSelectedStatus.Selected ? "ModernSongCellSelectedButtonSelection" : "ModernSongCellButtonSelection"});
            }
            else if(model is Artist)
            {
                 var artist = model as Artist;
                 this.TitleLabel.Text = artist.Title.ToUpper();
                 this.ArtistLabel.Text = "";
                 this.SelectionButton.IsVisible = false;

            }
            else if(model is Album)
            {
                 var artist = model as Album;
                 this.TitleLabel.Text = artist.Title.ToUpper();
                 this.ArtistLabel.Text = "";
                 this.SelectionButton.IsVisible = false;

            }
            else if(model is Playlist)
            {
                 var artist = model as Playlist;
                 this.TitleLabel.Text = artist.Title.ToUpper();
                 this.ArtistLabel.Text = "";
                this.SelectionButton.IsVisible = false;
            }
            
        }
    }

    /// <summary>
    /// Names the item a nested page opens; LoadPageAsync checks Artist, then Album, then Playlist,
    /// so only the first non-null one is used.
    /// </summary>
    public class ModernSongsPageIntent
    {
        public Artist Artist {get;set;}

        public Album Album {get;set;}

        public Playlist Playlist {get;set;}
    }

    public class ModernSongsPage : AsyncPage<ModernSongsPageIntent>
    {   
        /// <summary>
        /// Refers to this page on the root page and to the parent-supplied root on nested pages;
        /// cells, LoadSongs and Done go through it to reach the shared selection.
        /// </summary>
        protected ModernSongsPage rootSongsPage;
        /// <summary>
        /// Created by PickSongs after the first load; Done completes it with the root's
        /// SelectedSongs.
        /// </summary>
        protected TaskCompletionSource<IEnumerable<string>> SelectionCompletionSource;
        
        protected enum SelectedTabEnum
        {
            Current,
            Songs,
            Artists,
            Playlists
        };

        /// <summary>
        /// Decides which loader the search box reruns and which tab button is highlighted.
        /// </summary>
        protected SelectedTabEnum SelectedTab = SelectedTabEnum.Current;

        /// <summary>
        /// Becomes true once LoadAlbums subscribes its own search handler; the tab-based handler
        /// then returns early so search text filters albums instead of reloading a tab.
        /// </summary>
        private bool albumsSearchAttached;

        private SearchBar SearchBar { get; set; }
        private ListView SongsList {get;set;}

        public Button DoneButton {get;set;}

        private StackLayout NoCurrentSongsLayout {get;set;}

        private ImageButton CurrentButton {get;set;}

        private ImageButton SongsButton {get;set;}

        private ImageButton ArtistsButton {get;set;}

        private ImageButton PlaylistsButton {get;set;}

        protected Grid TabBar {get;set;}

        /// <summary>
        /// Ids of the songs chosen so far: cells add and remove ids, LoadCurrent filters the
        /// library by it, and PickSongs replaces its contents.
        /// </summary>
        public List<string> SelectedSongs = new List<string>();

        public ModernSongsPage() : base()
        {
            this.rootSongsPage = this;
        }

        /// <summary>
        /// Builds the list with the search bar as its header, an empty-state label in the same grid
        /// cell, the tab bar in a second row when there is one, and a Done toolbar button, then
        /// highlights the active tab.
        /// </summary>
        protected override void SetupUI()
        {

            this.ClassId = "ModernSongsPage";
            this.Title = Resolver.Resolve<ILocalization>().ModifyMusic;

            this.SongsList = new ListView()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ItemTemplate = new DataTemplate(() => new ModernSongCell(this.rootSongsPage)),
                    SeparatorVisibility = SeparatorVisibility.None,
                };

            // Must run before the grid is built because TabBar decides the grid's rows; nested
            // pages override it and leave TabBar null.
            this.SetupTabBar();

            this.SearchBar = new SearchBar()
            {
                Placeholder = Resolver.Resolve<ILocalization>().SearchMusic,
            };

            // Each text change reruns the loader for the active tab, which queries the library
            // again and applies SearchFilter.
            this.SearchBar.TextChanged += async (sender, e) =>
            {
                if (this.albumsSearchAttached)
                {
                    return;
                }
                switch(this.SelectedTab)
                {
                    case SelectedTabEnum.Current:
                        await this.LoadCurrent();
                        break;
                    case SelectedTabEnum.Songs:
                        await this.LoadSongs();
                        break;
                    case SelectedTabEnum.Artists:
                        await this.LoadArtists();
                        break;
                    case SelectedTabEnum.Playlists:
                        await this.LoadPlaylists();
                        break;
                }
            };

            this.SongsList.Header = this.SearchBar;
            this.NoCurrentSongsLayout = new StackLayout()
                            {
                                IsVisible = false,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    new Label()
                                    {
                                        StyleClass = new string[]{"StackLayoutLabelNoSongs"},
                                        ClassId = "NoSongs",
                                        Text = Resolver.Resolve<ILocalization>().NoSongsSelected,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                    }
                                }
                            };
            // Both children sit in row 0, column 0 and overlap; ShowNoSongsLabel keeps just one of
            // them visible.
            var grid = new Grid()
                    {
                        Children =
                        {
                            this.SongsList,
                            this.NoCurrentSongsLayout
                        }
                    };

                    this.Content = grid;

            // The star row takes the remaining height for the list; the 80-unit row holds the tab
            // bar at column 0, row 1.
            if(TabBar != null)
            {
                grid.RowDefinitions = new RowDefinitionCollection()
                        {
                            new RowDefinition()
                            {
                                Height = new GridLength(1, GridUnitType.Star)
                            },
                            new RowDefinition()
                            {
                                Height = new GridLength(80)
                            }
                        };

                (this.Content as Grid).Children.Add(TabBar, 0,1);
            }

            
            this.DoneButton = new Button()
                    {
                        StyleClass = new string[]
                        {
                            "ToolbarLayoutButtonToolbarDoneButton"
                        },
                        ClassId = "ToolbarDoneButton",
                        Command = new Command(Done),
                        Text = Resolver.Resolve<ILocalization>().Done
                    };

                    this.ToolbarElements.Add(
                        new StackLayout()
                        {
                            ClassId = "ToolbarDoneButton",
                            Children =
                            {
                                this.DoneButton
                            }
                        }
                    );
                // Nested pages override this with an empty body because their tab buttons are
                // never created.
                this.UpdateTabBarButtons();
        }

        /// <summary>
        /// Creates four tab buttons, each bound to its loader, and lays them out in columns 0 to 3
        /// of TabBar; Artists and Playlists are added only on iOS, though all four are created and
        /// styled on every platform.
        /// </summary>
        protected virtual void SetupTabBar()
        {
            this.CurrentButton = new ImageButton()
                                {
                                    StyleClass = new string[]
                                    {
                                        "BottomBarImageButtonCurrentButton"
                                    },
                                    ClassId = "CurrentButton"
                                };
            this.SongsButton = new ImageButton()
                                {
                                    StyleClass = new string[]
                                    {
                                        "BottomBarImageButtonSongsButton"
                                    },
                                    ClassId = "SongsButton"
                                };
            this.ArtistsButton = new ImageButton()
                                {
                                    StyleClass = new string[]
                                    {
                                        "BottomBarImageButtonArtistsButton"
                                    },
                                    ClassId = "ArtistsButton"
                                };
            this.PlaylistsButton = new ImageButton()
                                {
                                    StyleClass = new string[]
                                    {
                                        "BottomBarImageButtonPlaylistsButton"
                                    },
                                    ClassId = "PlaylistsButton"
                                };

            this.CurrentButton.Command = new Command(async () =>
                    {
                        await LoadCurrent();
                    });
                this.SongsButton.Command = new Command(async () =>
                    {
                        await LoadSongs();
                    });
                this.ArtistsButton.Command = new Command(async () =>
                    {
                        await LoadArtists();
                    });
                this.PlaylistsButton.Command = new Command(async () =>
                    {
                        await LoadPlaylists();
                    });

            this.TabBar = new Grid()
                        {
                            StyleClass = new string[]{"StackLayoutStackLayoutBottomBar"},
                            ClassId = "BottomBar"
                        };

            // With no column or row given, the Current button lands in column 0, row 0.
            this.TabBar.Children.Add(this.CurrentButton);

            this.TabBar.Children.Add(this.SongsButton, 1,0);
            if(Device.RuntimePlatform == "iOS")
            {
                this.TabBar.Children.Add(this.ArtistsButton, 2,0);
                this.TabBar.Children.Add(this.PlaylistsButton, 3,0);
            }
        }

        /// <summary>
        /// Case-insensitive prefix match against the search text, with null text treated as empty
        /// so every name matches; e.g. the text "be" matches "Beat It" but not "Abbey Road".
        /// </summary>
        protected bool SearchFilter(string name)
        {
            return name.ToLower().StartsWith((this.SearchBar.Text ?? "").ToLower());
        }

        /// <summary>
        /// Switches between the empty-state label and the list so that exactly one of them is
        /// visible.
        /// </summary>
        protected void ShowNoSongsLabel(bool show)
        {
            this.NoCurrentSongsLayout.IsVisible = show;
            this.SongsList.IsVisible = !this.NoCurrentSongsLayout.IsVisible;
        }

        /// <summary>
        /// Shows only the chosen songs: it queries the whole library, keeps songs whose Id is in
        /// SelectedSongs and whose title passes the filter, and marks each as selected. Rows follow
        /// library order, not the order of selection.
        /// </summary>
        protected async Task LoadCurrent()
        {
            this.SelectedTab = ModernSongsPage.SelectedTabEnum.Current;

            var songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync();

            var items = songs
                .Where((song) => this.SelectedSongs.Contains(song.Id))
                .Where((song) => this.SearchFilter(song.Title))
                .Select((song) =>
                {
                    return new SongWithSelectedStatus()
                    {
                        Song = song,
                        Selected = true
                    };
                })
                .ToList();

            
            this.SongsList.ItemsSource = items;
            // The empty label appears only when nothing is selected and the search box is empty; a
            // search with no results keeps the list and its search-bar header visible so the query
            // can still be edited.
            this.ShowNoSongsLabel(items.Count == 0 && string.IsNullOrEmpty(this.SearchBar.Text));
            this.UpdateTabBarButtons();

        }

        /// <summary>
        /// Queries the whole library when there is no intent, or the songs of the intent's album or
        /// playlist, and marks each song selected if its Id is in the root page's list.
        /// </summary>
        protected async Task LoadSongs()
        {
            this.SelectedTab = ModernSongsPage.SelectedTabEnum.Songs;
            
            IEnumerable<Song> songs = null;
            
            if (this.Intent == null)
            {
                songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync();
            }
            else if (this.Intent.Album != null)
            {
                songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync(this.Intent.Album);
            }
            else if (this.Intent.Playlist != null)
            {
                songs = await Resolver.Resolve<IAudioLibrary>().QuerySongsAsync(this.Intent.Playlist);
            }

            // Without ToList this LINQ query is deferred, so filtering and the Selected flags are
            // computed when the list enumerates it.
            var items = songs
                .Where((song) => this.SearchFilter(song.Title))
                .Select((song) =>
                {
                    return new SongWithSelectedStatus()
                    {
                        Song = song,
                        Selected = this.rootSongsPage.SelectedSongs.Contains(song.Id)
                    };
                });

            this.SongsList.ItemsSource= items;
            // Library tabs never show the empty-state label, even when nothing matches.
            this.ShowNoSongsLabel(false);
            this.UpdateTabBarButtons();
        }

        /// <summary>
        /// Lists artists filtered by title; tapping one opens a nested page that lists that
        /// artist's albums.
        /// </summary>
        protected async Task LoadArtists()
        {
            this.SelectedTab = ModernSongsPage.SelectedTabEnum.Artists;

            var items = (await Resolver.Resolve<IAudioLibrary>()
                .QueryArtistsAsync())
                .Where((artist) => this.SearchFilter(artist.Title));

            this.SongsList.ItemsSource = items;
            this.ShowNoSongsLabel(false);
            this.UpdateTabBarButtons();
        }

        /// <summary>
        /// Lists playlists filtered by title; tapping one opens a nested page with the playlist's
        /// songs.
        /// </summary>
        protected async Task LoadPlaylists()
        {
            this.SelectedTab = ModernSongsPage.SelectedTabEnum.Playlists;

            var items = (await Resolver.Resolve<IAudioLibrary>()
                .QueryPlaylistsAsync())
                .Where((playlist) => this.SearchFilter(playlist.Title));

            this.SongsList.ItemsSource = items;
            this.ShowNoSongsLabel(false);
            this.UpdateTabBarButtons();
        }

        /// <summary>
        /// Lists the intent artist's albums on a nested page. The first call sets
        /// albumsSearchAttached and subscribes a handler that reruns this method on each text
        /// change, which makes the tab-based handler step aside. It leaves the tab bar untouched
        /// because nested pages have none.
        /// </summary>
        protected async Task LoadAlbums()
        {
            if (!this.albumsSearchAttached)
            {
                this.albumsSearchAttached = true;
                this.SearchBar.TextChanged += async (sender, e) =>
                {
                    await this.LoadAlbums();
                };
            }

            var items = (await Resolver.Resolve<IAudioLibrary>()
                .QueryAlbumsAsync(this.Intent.Artist))
                .Where((album) => this.SearchFilter(album.Title));

            this.SongsList.ItemsSource = items;
            this.ShowNoSongsLabel(false);
        }

        /// <summary>
        /// Completes the root page's task with its shared list, so PickSongs returns even when Done
        /// is pressed on a nested page; any exception, such as a second SetResult on an already
        /// completed source, is caught and ignored.
        /// </summary>
        protected void Done()
        {
            try
            {
                rootSongsPage.SelectionCompletionSource.SetResult(rootSongsPage.SelectedSongs);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copies the caller's ids into SelectedSongs, opens the Current tab when there are any or
        /// the Songs tab when there are none, then waits until Done supplies the result.
        /// </summary>
        public async Task<IEnumerable<string>> PickSongs(IEnumerable<string> currentSelectedIds)
        {
            var ids = currentSelectedIds.ToList();
            this.SelectedSongs.Clear();
            this.SelectedSongs.AddRange(ids);
            if(SelectedSongs.Count > 0)
            {
                await LoadCurrent();
            } 
            else
            {
                await LoadSongs();
            }
            
            // The caller's await ends only when Done calls SetResult on this source.
            this.SelectionCompletionSource = new TaskCompletionSource<IEnumerable<string>>();

            return await this.SelectionCompletionSource.Task;
        }
    
        /// <summary>
        /// Marks the active tab by setting its StyleId and swapping each button's style class to
        /// its Selected variant; e.g. with SelectedTab set to Songs, SongsButton gets StyleId
        /// "Selected" and class "BottomBarImageButtonSongsButtonSelected", and the other three get
        /// their plain class and an empty StyleId.
        /// </summary>
        protected virtual void UpdateTabBarButtons()
        {
            this.CurrentButton.StyleId = this.SelectedTab == SelectedTabEnum.Current ? "Selected" : "";
            this.SongsButton.StyleId = this.SelectedTab == SelectedTabEnum.Songs ? "Selected" : "";
            this.ArtistsButton.StyleId = this.SelectedTab == SelectedTabEnum.Artists ? "Selected" : "";
            this.PlaylistsButton.StyleId = this.SelectedTab == SelectedTabEnum.Playlists ? "Selected" : "";

            this.CurrentButton.StyleClass = new string[]{ this.SelectedTab == SelectedTabEnum.Current ? "BottomBarImageButtonCurrentButtonSelected" : "BottomBarImageButtonCurrentButton"};
            this.SongsButton.StyleClass = new string[]{this.SelectedTab == SelectedTabEnum.Songs ? "BottomBarImageButtonSongsButtonSelected" : "BottomBarImageButtonSongsButton"};
            this.ArtistsButton.StyleClass = new string[]{this.SelectedTab == SelectedTabEnum.Artists ? "BottomBarImageButtonArtistsButtonSelected" : "BottomBarImageButtonArtistsButton"};
            this.PlaylistsButton.StyleClass = new string[]{this.SelectedTab == SelectedTabEnum.Playlists ? "BottomBarImageButtonPlaylistsButtonSelected" : "BottomBarImageButtonPlaylistsButton"};
        }

        /// <summary>
        /// Requests media and storage-read permissions, then loads by intent: albums for an artist,
        /// songs for an album or a playlist. With all three intent fields null, nothing is loaded
        /// here.
        /// </summary>
        protected async override Task LoadPageAsync()
        {
            await Resolver.Resolve<IPermissionsService>()
                .CheckAndRequestPermissionsAsync<Permissions.BasePermission>(new Permissions.Media(), new Permissions.StorageRead());
            
            if (this.Intent.Artist != null)
            {
                await this.LoadAlbums();
            }
            else if (this.Intent.Album != null)
            {
                await this.LoadSongs();
            }
            else if (this.Intent.Playlist != null)
            {
                await this.LoadSongs();
            }
        }
    }

    /// <summary>
    /// One drill-down level that shares the root's selection and completion source through
    /// rootSongsPage and shows no tab bar.
    /// </summary>
    public class NestedModernSongsPage : ModernSongsPage
    {
        public NestedModernSongsPage(ModernSongsPage parent) : base()
        {
            // Replaces the self-reference set by the base constructor, so cells created from here
            // on and Done use the parent page's state.
            rootSongsPage = parent;
            Title = rootSongsPage.Title;
            DoneButton.Text = rootSongsPage.DoneButton.Text;
        }

        /// <summary>
        /// Leaves TabBar null, so SetupUI builds a grid without the tab-bar row.
        /// </summary>
        protected override void SetupTabBar()
        {
            ;
        }
        protected override void UpdateTabBarButtons()
        {
            ;
        }
    }

    /// <summary>
    /// Pairs a library Song with a checked flag; cells change Selected in place, so the state lives
    /// in the wrapper objects of the current ItemsSource.
    /// </summary>
    class SongWithSelectedStatus
    {
        public Song Song {get;set;}

        public bool Selected {get;set;}
    }
}
