using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace App.Platform.Media.Audio
{
	/// <summary>
	/// The device's music library.
	/// A library that only lists its songs gets its artists from the songs and has no albums or playlists.
	/// </summary>
	public interface IAudioLibrary
	{
		Task<IEnumerable<Song>> QuerySongsAsync();

		async Task<IEnumerable<Artist>> QueryArtistsAsync()
		{
			var songs = await QuerySongsAsync();

			return songs
				.Select(song => song.Artist)
				.Where(name => !string.IsNullOrEmpty(name))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
				.Select(name => new Artist { Id = name, Title = name })
				.ToList();
		}

		Task<IEnumerable<Album>> QueryAlbumsAsync(Artist artist)
		{
			return Task.FromResult(Enumerable.Empty<Album>());
		}

		Task<IEnumerable<Playlist>> QueryPlaylistsAsync()
		{
			return Task.FromResult(Enumerable.Empty<Playlist>());
		}

		Task<IEnumerable<Song>> QuerySongsAsync(Album album)
		{
			return Task.FromResult(Enumerable.Empty<Song>());
		}

		Task<IEnumerable<Song>> QuerySongsAsync(Playlist playlist)
		{
			return Task.FromResult(Enumerable.Empty<Song>());
		}
	}
}
