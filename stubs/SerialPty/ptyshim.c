/* Serial-line stand-in: lets a pseudo-terminal pass for a serial port under Mono.
 * Mono's System.IO.Ports sets the DTR/RTS modem lines when it opens a port; a pty has no modem
 * lines and refuses those ioctls, so a pty pair (socat) can't stand in for COM<n> alone. Loaded
 * with LD_PRELOAD, this takes the modem-line ioctls a pty refuses as done (lines read as up), and
 * a read of a pty whose other end has gone (0 bytes, which a serial port never returns) as the
 * I/O error of a port whose device has gone; it passes every other call on unchanged.
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result < 0 && errno == ENOTTY &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    }
    return result;
}

ssize_t read(int fd, void *buffer, size_t count)
{
    static ssize_t (*real_read)(int, void *, size_t);
    if (!real_read)
        real_read = (ssize_t (*)(int, void *, size_t))dlsym(RTLD_NEXT, "read");
    ssize_t result = real_read(fd, buffer, count);
    if (result == 0 && count > 0) {
        /* a pty whose other end has gone answers its termios ioctl with EIO */
        int saved = errno;
        struct termios settings;
        if (tcgetattr(fd, &settings) < 0 && errno == EIO)
            return -1;
        errno = saved;
    }
    return result;
}
